namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the dashboard of a folder shows its entries.
    /// </summary>
    public enum GroupDashboardDisplayMode
    {
        List = 2
    }
}
