namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a synchronizer entry (<see cref="ConnectionType.Sync"/>).
    /// </summary>
    public class SyncConnection
    {
        public SyncConnectionType SyncType { get; set; }

        public string ConnectionSubType { get; set; }

        public bool AutomaticSync { get; set; }

        public bool IsSilent { get; set; }

        public string EntryMismatchDestinationGroup { get; set; }
    }
}
