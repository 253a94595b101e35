namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Chrome Remote Desktop entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class ChromeRemoteDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ChromeRemoteDesktop;
        public override string Name => "Chrome Remote Desktop";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
