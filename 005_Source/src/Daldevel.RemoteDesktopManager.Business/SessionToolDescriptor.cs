namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session Tool entries.
    /// </summary>
    public class SessionToolDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SessionTool;
        public override string Name => "Session Tool";
        public override bool SupportOpen => false;
        public override bool SupportPing => false;
    }
}
