namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// RD Commander entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class RDCommanderConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RDCommander;
        public override string Name => "RD Commander";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
