namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What a data source may do with its offline copy. Several names stand for one mode (the names the settings of
    /// each data source use); <see cref="Online"/>, <see cref="OfflineMigrationNeeded"/> are old modes that the data
    /// sources migrate to <see cref="ValidateOnConnect"/> and <see cref="OfflineWithAutoReconnect"/>.
    /// </summary>
    public enum OfflineMode
    {
        Default = 0,
        Inherited = Default,
        Disabled = 1,
        Disable = Disabled,
        None = Disabled,
        Cache = 2,
        Custom = Cache,
        ReadOnly = 3,
        Read = ReadOnly,
        ReadWrite = 4,
        ReadAndWrite = ReadWrite,
        AdministratorRequest = 5,
        Online = 6,
        ValidateOnConnect = 7,
        OfflineMigrationNeeded = 8,
        OfflineWithAutoReconnect = 9
    }
}
