namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Partner contacts.
    /// </summary>
    public class ContactTypePartnerDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Partner;
        public override string Name => "Partner";
    }
}
