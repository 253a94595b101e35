namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What opening a data entry does.
    /// </summary>
    public enum DataEntryAction
    {
        Simple = 0,
        OpenUrl = 1,
        CopyUrlLoginPassword = 2,
        CopyLoginPassword = 3,
        CopyLoginDomainPassword = 4,
        CopyUserName = 5,
        CopyPassword = 6,
        CopyURL = 7
    }
}
