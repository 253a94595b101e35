namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the user name and the domain of an entry are joined.
    /// </summary>
    public enum ConnectionUserNameFormat
    {
        Default = 0,
        UserPrincipalName = 1,
        DownLevelLogonName = 2,
        UserNameOnly = 3
    }
}
