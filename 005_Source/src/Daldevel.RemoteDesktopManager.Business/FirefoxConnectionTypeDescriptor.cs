namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Firefox entries, opened by the host's session application.
    /// </summary>
    public class FirefoxConnectionTypeDescriptor : WebBrowserConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Firefox;
        public override string Name => "Firefox";
    }
}
