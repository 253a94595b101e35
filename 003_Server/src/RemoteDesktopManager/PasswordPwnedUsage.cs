namespace Daldevel.RemoteDesktopManager
{
    public enum PasswordPwnedUsage
    {
        UseUseDefaultForDataSource,
        Inherited
    }
}
