namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Chrome entries, opened by the host's session application.
    /// </summary>
    public class ChromeConnectionTypeDescriptor : WebBrowserConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Chrome;
        public override string Name => "Chrome";
    }
}
