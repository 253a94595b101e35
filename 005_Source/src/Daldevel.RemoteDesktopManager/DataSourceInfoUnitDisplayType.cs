namespace Daldevel.RemoteDesktopManager
{
    public enum DataSourceInfoUnitDisplayType
    {
        Value,
        Count,
        KiloByte,
        PercentAndValue,
        FileSizeProgressBar
    }
}
