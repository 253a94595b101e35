namespace Daldevel.RemoteDesktopManager
{
    public enum DataEntryWalletType
    {
        DriverLicense,
        Health,
        Sin
    }
}
