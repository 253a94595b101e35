namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Splashtop entries, opened by the host's session application.
    /// </summary>
    public class SplashtopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Splashtop;
        public override string Name => "Splashtop";
    }
}
