namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Command Line session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class CommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.CommandLine;
        public override string Name => "Command Line";
    }
}
