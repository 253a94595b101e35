namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// RD Commander entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class RDCommanderConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RDCommander;
        public override string Name => "RD Commander";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
