namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// GoToAssist entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class GoToAssistConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.GoToAssist;
        public override string Name => "GoToAssist";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
