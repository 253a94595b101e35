namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PowerShell session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class PowerShellSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShell;
        public override string Name => "PowerShell";
    }
}
