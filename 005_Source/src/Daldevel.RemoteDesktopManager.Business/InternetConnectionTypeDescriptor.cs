namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Internet entries, opened by the host's session application.
    /// </summary>
    public class InternetConnectionTypeDescriptor : WebBrowserConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Internet;
        public override string Name => "Internet";
    }
}
