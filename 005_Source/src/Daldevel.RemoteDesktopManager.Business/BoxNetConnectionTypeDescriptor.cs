namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Box Explorer entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class BoxNetConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.BoxNet;
        public override string Name => "Box Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
