namespace Daldevel.RemoteDesktopManager
{
    public enum ContactConnectionType
    {
        Default,
        Contact,
        Person,
        Company,
        CompanyContact,
        Customer,
        Employee,
        Partner,
        Supplier,
        Delinea,
        Delinea19,
        Dropbox,
        GoogleDrive,
        Teams,
        Support,
        Family
    }
}
