namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionSettingOverrideMode
    {
        NoOverrideMode,
        LocalOverrideMode,
        UserOverrideMode,
        BothOverrideMode
    }
}
