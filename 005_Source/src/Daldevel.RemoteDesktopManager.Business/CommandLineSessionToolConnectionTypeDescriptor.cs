namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Command Line session tools, run as a process of the device.
    /// </summary>
    public class CommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.CommandLine;
        public override string Name => "Command Line";
        public override ISessionToolRunner CreateRunner() => new CommandLineSessionToolRunner();
    }
}
