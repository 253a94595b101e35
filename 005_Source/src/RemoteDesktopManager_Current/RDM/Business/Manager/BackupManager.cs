/*
 * Routes backups and restores of connection data through one of four registered backup
 * descriptors, chosen by the current data source's backup connection type. Backup requests are
 * serialized and queued as pending backups keyed by data source ID, and a one-minute timer drains
 * that queue on a background thread. BackupForce bypasses the queue and ForcePendingBackup flushes
 * it on the caller's thread. Restores either replace the current data source's connections, load
 * them into a newly created XML data source, or export them to a file protected by a master key.
 * The pending list is shared by Backup, ForcePendingBackup and the timer handler.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Security;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class BackupManager
    {
        /// <summary>
        /// Registration order matters: Current and Find return the first descriptor whose
        /// BackupConnectionType matches.
        /// </summary>
        private static readonly List<BackupDescriptor> backupDescriptors = new List<BackupDescriptor>();

        /// <summary>
        /// Backups waiting for the timer; Backup overwrites an existing entry for the same data
        /// source rather than adding a second one.
        /// </summary>
        private static readonly List<PendingBackup> pendingBackups;
        /// <summary>
        /// Started by Backup and disabled again at the start of its own handler, so each start
        /// leads to at most one pass over the queue.
        /// </summary>
        private static readonly Timer timer;

        /// <summary>
        /// Fails early when not configured or expired, or when the descriptor restores nothing.
        /// Otherwise it creates an XML data source whose file name is the given name plus ".rdm"
        /// (for example "Archive" becomes "Archive.rdm"), saves it into the options and refreshes
        /// the data source list. It then switches to that data source and loads the restored
        /// connections into it.
        /// </summary>
        public static bool RestoreToNewDatasource(string dataSourceName, string historyId, string name)
        {
            BaseConnectionDataSource newDatasource = null;
            if (!BackupManager.CanRestore())
            {
                return false;
            }

            var connections = BackupManager.Current.Restore(historyId, dataSourceName);
            if (connections == null)
            {
                return false;
            }

            var ds = new XmlConnectionDataSource() { Name = name, FileName = name + ".rdm" };
            ds.Initialize();
            OptionManager.Options.DataSourceList.Add(ds);
            OptionManager.SaveOptions(false);
            UIService.RefreshDataSources();

            // Everything from here on uses the instance found in ConnectionManager.DataSources by
            // ID, not ds itself. If no instance matches, the new data source stays saved in the
            // options but receives no connections.
            newDatasource = ConnectionManager.DataSources.FirstOrDefault(dataSource => dataSource.ID == ds.ID);

            if (newDatasource == null)
            {
                return false;
            }

            ConnectionManager.DataSource = newDatasource;
            ConnectionManager.RestoreConnections(connections);
            return true;
        }

        /// <summary>
        /// Unlike the other restore paths, this skips the configured and not-expired check. It
        /// returns true once the export call is made and false only when the restore yields null.
        /// </summary>
        public static bool RestoreToSecureRdmFile(string dataSourceName, string historyId,  SecureString masterKey, string destinationFilename)
        {
            var connections = BackupManager.Current.Restore(historyId, dataSourceName);
            if (connections != null)
            {
                ImportExportService.ExportToRDMFile(destinationFilename, connections, true, true, true, masterKey, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the descriptor list and prepares the timer before any member of the class can be
        /// used.
        /// </summary>
        static BackupManager()
        {
            backupDescriptors.Add(HtmlExportBackupDescriptor = new HtmlExportBackupDescriptor());
            backupDescriptors.Add(FileExportBackupDescriptor = new FileExportBackupDescriptor());
            backupDescriptors.Add(OnlineBackupDescriptor = new OnlineBackupDescriptor());
            backupDescriptors.Add(NoBackupDescriptor = new NoBackupDescriptor());

            pendingBackups = new List<PendingBackup>();

            timer = new Timer();
            // The timer stays idle until the first queued backup starts it.
            timer.Enabled = false;
            timer.Elapsed += OnTimerElapsed;
            // 60000 ms, so queued backups run about one minute after the first Backup call of a
            // batch.
            timer.Interval = 60000;
        }

        #region Properties

        /// <summary>
        /// Falls back to NoBackupDescriptor both when there is no data source and when no
        /// registered descriptor matches its type, so it never returns null.
        /// </summary>
        public static BackupDescriptor Current
        {
            get
            {
                if (DataSourceManager.DataSource == null)
                {
                    return NoBackupDescriptor;
                }

                foreach (BackupDescriptor descriptor in backupDescriptors)
                {
                    if (DataSourceManager.DataSource.BackupConnectionType == descriptor.BackupConnectionType)
                    {
                        return descriptor;
                    }
                }

                return NoBackupDescriptor;
            }
        }

        /// <summary>
        /// Empty string rather than the descriptor's value when backups are not configured.
        /// </summary>
        public static string DestinationName
        {
            get
            {
                if (!IsConfigured)
                    return string.Empty;
                return Current.DestinationName;
            }
        }

        public static FileExportBackupDescriptor FileExportBackupDescriptor { get; set; }

        public static bool HasPendingBackups
        {
            get
            {
                return pendingBackups.Count > 0;
            }
        }

        public static HtmlExportBackupDescriptor HtmlExportBackupDescriptor { get; private set; }

        /// <summary>
        /// The state checks form a chain: supported, then configured, then connected, then expired.
        /// Each one reports false as soon as an earlier one fails.
        /// </summary>
        public static bool IsConfigured
        {
            get
            {
                if (IsSupported) return Current.IsConfigured;
                return false;
            }
        }

        public static bool IsConnected
        {
            get
            {
                if (IsConfigured) return Current.IsConnected;
                return false;
            }
        }

        /// <summary>
        /// Reports false when not connected, so "not expired" does not imply a usable backup.
        /// </summary>
        public static bool IsExpired
        {
            get
            {
                if (IsConnected) return Current.IsExpired;
                return false;
            }
        }

        public static bool IsSupported
        {
            get
            {
                return Current.IsSupported;
            }
        }

        public static NoBackupDescriptor NoBackupDescriptor { get; private set; }

        public static OnlineBackupDescriptor OnlineBackupDescriptor { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shortcut roots and shortcuts are dropped before the connections are serialized. Count is
        /// the length after filtering, while entryCount is kept as passed in; for example, 10
        /// connections including 2 shortcuts give Count 8. Repeated calls for one data source
        /// within the timer window collapse into one entry holding the latest snapshot, because the
        /// first entry with IsMerged false is overwritten in place.
        /// </summary>
        public static void Backup(BaseConnectionDataSource dataSource, Business.Connection[] connections, int entryCount)
        {
            if (!IsConfigured || connections.IsNullOrEmpty())
            {
                return;
            }
            
            connections = connections.Where(c => !c.IsShortcutRoot && !c.IsShortcut).ToArray();

            string serializedConnections = SerializationManager.SaveObjectToString(connections);
            
            bool isMerged = false;

            foreach (PendingBackup pendingBackup in pendingBackups)
            {
                if (pendingBackup.DataSourceID != dataSource.ID)
                {
                    continue;
                }

                if (!pendingBackup.IsMerged)
                {
                    isMerged = true;
                    pendingBackup.SerializedConnections = serializedConnections;
                    pendingBackup.EntryCount = entryCount;
                    pendingBackup.Count = connections.Length;
                    break;
                }
            }

            if (!isMerged)
            {
                // New entries from this path always carry IsMerged false, so a later call can
                // overwrite them.
                pendingBackups.Add((new PendingBackup(serializedConnections, dataSource, entryCount, connections.Length, false)));
            }

            timer.Start();
        }

        /// <summary>
        /// Runs the backup at once on the caller's thread with IsMerged true and leaves the pending
        /// queue untouched.
        /// </summary>
        public static void BackupForce(BaseConnectionDataSource dataSource, Business.Connection[] connections, int entryCount)
        {
            if (!IsConfigured || connections.IsNullOrEmpty())
            {
                return;
            }
            
            connections = connections.Where(c => !c.IsShortcutRoot && !c.IsShortcut).ToArray();

            PendingBackup backup = new PendingBackup(SerializationManager.SaveObjectToString(connections), dataSource, entryCount, connections.Length, true);
            ExecuteBackup(backup);
        }

        public static bool EnsureReady()
        {
            return Current.EnsureReady();
        }

        /// <summary>
        /// Unlike Current, returns null when no descriptor has the requested type.
        /// </summary>
        public static BackupDescriptor Find(BackupConnectionType backupType)
        {
            foreach (BackupDescriptor descriptor in backupDescriptors)
            {
                if (descriptor.BackupConnectionType == backupType)
                {
                    return descriptor;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs each queued backup synchronously before clearing the list. If the timer fires
        /// afterwards, it finds the list empty and runs nothing.
        /// </summary>
        public static void ForcePendingBackup()
        {
            foreach (PendingBackup backup in pendingBackups)
            {
                ExecuteBackup(backup);
            }

            pendingBackups.Clear();
        }

        /// <summary>
        /// Passing null as the data source name restores into the current data source by replacing
        /// its connections.
        /// </summary>
        public static bool Restore(string historyId)
        {
            if (!CanRestore())
            {
                return false;
            }

            Business.Connection[] connections = Current.Restore(historyId, null);

            if (connections != null)
            {
                ConnectionManager.RestoreConnections(connections);
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// The queue is copied and cleared on the timer thread before the background work begins. A
        /// Backup call made while that work runs therefore starts a new batch and restarts the
        /// timer instead of changing the batch in progress.
        /// </summary>
        private static void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            timer.Enabled = false;

            var backups = pendingBackups.ToArray();
            pendingBackups.Clear();

            ThreadManager.ExecuteInBackground(delegate (object state)
            {
                for (int i = 0; i < backups.Length; i++)
                {
                    BackupManager.ExecuteBackup(backups[i]);
                }
            });
        }

        private static bool CanRestore()
        {
            return IsConfigured && !IsExpired;
        }

        /// <summary>
        /// Uses the descriptor that is current when the backup runs, not when it was queued, and
        /// looks up the data source again from the stored ID string. A false result is reported to
        /// the user as an error message.
        /// </summary>
        private static void ExecuteBackup(PendingBackup pendingBackup)
        {
            if (!Current.Backup(DataSourceManager.FindDataSourceByDataSourceID(pendingBackup.DataSourceID.ToString()), pendingBackup.SerializedConnections, pendingBackup.EntryCount, pendingBackup.Count, pendingBackup.IsMerged))
            {
                UIService.ShowErrorMessage(MsgResources.BackupFailed, false);
            }
        }

        /// <summary>
        /// A serialized snapshot of connections waiting to be backed up. DataSourceID and IsMerged
        /// are fixed at construction, while the snapshot and counts can be overwritten by Backup.
        /// </summary>
        private class PendingBackup
        {
            private string serializedConnections;
            private Guid dataSourceID;
            private int entryCount;
            private int count;
            private bool isMerged;

            /// <summary>
            /// Only the data source's ID is kept, not the data source object itself.
            /// </summary>
            public PendingBackup(string serializedConnections, BaseConnectionDataSource dataSource, int entryCount, int count, bool isMerged)
            {
                this.SerializedConnections = serializedConnections;
                this.DataSourceID = dataSource.ID;
                this.EntryCount = entryCount;
                this.Count = count;
                this.IsMerged = isMerged;
            }

            public string SerializedConnections
            {
                get
                {
                    return serializedConnections;
                }
                set
                {
                    serializedConnections = value;
                }
            }

            public Guid DataSourceID
            {
                get
                {
                    return dataSourceID;
                }
                private set
                {
                    dataSourceID = value;
                }
            }

            public int EntryCount
            {
                get
                {
                    return entryCount;
                }
                set
                {
                    entryCount = value;
                }
            }

            public int Count
            {
                get
                {
                    return count;
                }
                set
                {
                    count = value;
                }
            }

            public bool IsMerged
            {
                get
                {
                    return isMerged;
                }
                private set
                {
                    isMerged = value;
                }
            }
        }
    }
}
