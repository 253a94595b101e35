namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Microsoft Remote Assistance entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class RemoteAssistanceConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RemoteAssistanceTicket;
        public override string Name => "Microsoft Remote Assistance";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
