namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH Command Line session tools, run on the host of the session over SSH.
    /// </summary>
    public class SSHCommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.SSHCommandLine;
        public override string Name => "SSH Command Line";
        public override ISessionToolRunner CreateRunner() => new SSHCommandLineSessionToolRunner();
    }
}
