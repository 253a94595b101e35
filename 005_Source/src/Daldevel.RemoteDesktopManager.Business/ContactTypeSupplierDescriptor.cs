namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Supplier contacts.
    /// </summary>
    public class ContactTypeSupplierDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Supplier;
        public override string Name => "Supplier";
    }
}
