namespace Daldevel.RemoteDesktopManager
{
    public enum UserLicenceTypeMode
    {
        LicenseAdmin
    }
}
