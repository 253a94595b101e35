namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Rufus entries, opened by the host's session application.
    /// </summary>
    public class RufusConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Rufus;
        public override string Name => "Rufus";
    }
}
