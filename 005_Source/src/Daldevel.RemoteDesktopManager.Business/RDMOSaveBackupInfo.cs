namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a backup of a data source sent to the online service.
    /// </summary>
    public class RDMOSaveBackupInfo
    {
        public string DataSourceName { get; set; }

        public int EntryCount { get; set; }

        public int ItemCount { get; set; }

        public string MachineName { get; set; }

        public bool ManualBackup { get; set; }

        public bool Star { get; set; }

        public string UserName { get; set; }
    }
}
