namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Contact contacts.
    /// </summary>
    public class ContactTypeDefaultDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Default;
        public override string Name => "Contact";
    }
}
