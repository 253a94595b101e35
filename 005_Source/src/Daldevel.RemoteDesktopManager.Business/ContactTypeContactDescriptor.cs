namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Contact contacts.
    /// </summary>
    public class ContactTypeContactDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Contact;
        public override string Name => "Contact";
    }
}
