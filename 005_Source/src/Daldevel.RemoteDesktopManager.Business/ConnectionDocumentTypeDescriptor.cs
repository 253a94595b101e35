namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class ConnectionDocumentTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Document;
        public override string Name => "Document";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentials => false;
        public override bool SupportPing => false;
    }
}
