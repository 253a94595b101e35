namespace Daldevel.RemoteDesktopManager
{
    public enum DateFilter
    {
        Past24Hours = 1,
        All = 6
    }
}
