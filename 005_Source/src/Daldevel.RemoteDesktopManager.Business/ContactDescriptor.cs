namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Contact entries.
    /// </summary>
    public class ContactDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Contact;
        public override string Name => "Contact";
        public override bool SupportOpen => false;
        public override bool SupportCredentials => false;
        public override bool SupportPing => false;
    }
}
