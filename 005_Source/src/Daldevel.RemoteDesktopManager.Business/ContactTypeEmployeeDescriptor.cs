namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Employee contacts.
    /// </summary>
    public class ContactTypeEmployeeDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Employee;
        public override string Name => "Employee";
    }
}
