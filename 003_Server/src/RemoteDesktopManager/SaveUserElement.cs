namespace Daldevel.RemoteDesktopManager
{
    [System.Flags]
    public enum SaveUserElement
    {
        None = 0,
        UserProfile = 1,
        UserRepository = 2,
        RepositoryOnly = 4,
        SerialsOnly = 8,
        All = UserProfile | UserRepository | RepositoryOnly | SerialsOnly
    }
}
