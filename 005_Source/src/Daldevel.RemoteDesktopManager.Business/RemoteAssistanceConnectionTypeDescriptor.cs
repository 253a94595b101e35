namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Microsoft Remote Assistance entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class RemoteAssistanceConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RemoteAssistanceTicket;
        public override string Name => "Microsoft Remote Assistance";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
