namespace Daldevel.RemoteDesktopManager
{
    [System.Flags]
    public enum SaveRoleElement
    {
        General = 1,
        UserAndGroupInfo = 2,
        All = General | UserAndGroupInfo
    }
}
