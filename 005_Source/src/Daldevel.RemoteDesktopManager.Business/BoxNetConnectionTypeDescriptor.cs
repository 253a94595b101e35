namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Box Explorer entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class BoxNetConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.BoxNet;
        public override string Name => "Box Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
