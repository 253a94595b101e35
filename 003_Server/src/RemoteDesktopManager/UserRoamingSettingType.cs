namespace Daldevel.RemoteDesktopManager
{
    public enum UserRoamingSettingType
    {
    }
}
