namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What a data source is meant for.
    /// </summary>
    public enum DataSourceUsage
    {
        Default = 0,
        Attributable = 1,
        Connection = 2,
        File = 3,
        GeneralPurpose = 4,
        IO = 5,
        Online = 6,
        Read_Write = 7,
        Standard = 8,
        SystemAndUser = 9,
        Visible = 10
    }
}
