namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document entries. Opening one hands it to its session application, which the host has.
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
