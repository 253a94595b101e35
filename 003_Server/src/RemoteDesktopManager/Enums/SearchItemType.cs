namespace Daldevel.RemoteDesktopManager.Enums
{
    /// <summary>
    /// What an advanced search looks at.
    /// </summary>
    public enum SearchItemType
    {
        ConnectionType = 0,
        CreatedDate = 1,
        Domain = 2,
        ModifiedDate = 3,
        UserName = 4
    }
}
