namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Edge entries, opened by the host's session application.
    /// </summary>
    public class EdgeConnectionTypeDescriptor : WebBrowserConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Edge;
        public override string Name => "Edge";
    }
}
