namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Chrome Remote Desktop entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class ChromeRemoteDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ChromeRemoteDesktop;
        public override string Name => "Chrome Remote Desktop";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
