namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PowerShell (Local) session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class PowerShellLocalSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShellLocal;
        public override string Name => "PowerShell (Local)";
    }
}
