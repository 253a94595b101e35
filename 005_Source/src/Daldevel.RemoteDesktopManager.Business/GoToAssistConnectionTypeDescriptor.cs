namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// GoToAssist entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class GoToAssistConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.GoToAssist;
        public override string Name => "GoToAssist";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
