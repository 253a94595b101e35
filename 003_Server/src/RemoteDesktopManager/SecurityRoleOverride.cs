namespace Daldevel.RemoteDesktopManager
{
    public enum SecurityRoleOverride
    {
        Default,
        AllowEditAndView,
        Custom,
        ForceReadOnly,
        NoLockdown
    }
}
