namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// What the database updater was doing when it failed.
    /// </summary>
    public enum DatabaseUpgradeAction
    {
        Create,
        Upgrade
    }
}
