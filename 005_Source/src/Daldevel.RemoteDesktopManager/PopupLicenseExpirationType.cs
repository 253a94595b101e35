namespace Daldevel.RemoteDesktopManager
{
    public enum PopupLicenseExpirationType
    {
        Always = 0,
        AdministratorsOnly = 1,
        Never = 2
    }
}
