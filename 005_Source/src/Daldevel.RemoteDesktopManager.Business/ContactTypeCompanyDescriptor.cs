namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Company contacts.
    /// </summary>
    public class ContactTypeCompanyDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Company;
        public override string Name => "Company";
    }
}
