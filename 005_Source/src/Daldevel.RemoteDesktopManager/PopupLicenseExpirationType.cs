namespace Daldevel.RemoteDesktopManager
{
    public enum PopupLicenseExpirationType
    {
        AdministratorsOnly = 1,
        Never = 2
    }
}
