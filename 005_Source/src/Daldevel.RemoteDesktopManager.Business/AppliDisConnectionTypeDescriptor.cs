namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AppliDis entries, opened by the host's session application.
    /// </summary>
    public class AppliDisConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AppliDis;
        public override string Name => "AppliDis";
    }
}
