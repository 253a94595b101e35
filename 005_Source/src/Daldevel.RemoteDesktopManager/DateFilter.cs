namespace Daldevel.RemoteDesktopManager
{
    public enum DateFilter
    {
        All = 0,
        Past24Hours = 1
    }
}
