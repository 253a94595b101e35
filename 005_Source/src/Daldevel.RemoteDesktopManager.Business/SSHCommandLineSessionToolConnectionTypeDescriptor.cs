namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH Command Line session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class SSHCommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.SSHCommandLine;
        public override string Name => "SSH Command Line";
    }
}
