namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PowerShell session tools, not supported on this platform.
    /// </summary>
    public class PowerShellSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShell;
        public override string Name => "PowerShell";
    }
}
