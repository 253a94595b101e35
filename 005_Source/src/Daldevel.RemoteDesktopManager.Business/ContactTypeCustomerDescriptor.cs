namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Customer contacts.
    /// </summary>
    public class ContactTypeCustomerDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Customer;
        public override string Name => "Customer";
    }
}
