namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PowerShell (Local) session tools, not supported on this platform.
    /// </summary>
    public class PowerShellLocalSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShellLocal;
        public override string Name => "PowerShell (Local)";
    }
}
