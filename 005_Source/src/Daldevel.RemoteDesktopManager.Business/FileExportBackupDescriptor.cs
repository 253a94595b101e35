using System;
using System.IO;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Backups written as .rdm files in the Backups folder of the data source; a backup is restored by its file name.
    /// </summary>
    public class FileExportBackupDescriptor : BackupDescriptor
    {
        private const string Extension = ".rdm";

        public override BackupConnectionType BackupConnectionType => BackupConnectionType.FileExport;

        public override string DestinationName => GetFolder(DataSourceManager.DataSource);

        public override bool IsConfigured => DataSourceManager.DataSource != null;

        /// <summary>The file names of the backups of the current data source, the last one first.</summary>
        public string[] GetHistory()
        {
            var folder = GetFolder(DataSourceManager.DataSource);
            if (folder == null || !Directory.Exists(folder))
            {
                return new string[0];
            }

            return Directory.GetFiles(folder, "*" + Extension).Select(Path.GetFileName).OrderByDescending(f => f, StringComparer.Ordinal).ToArray();
        }

        public override bool Backup(BaseConnectionDataSource dataSource, string serializedConnections, int entryCount, int count, bool isMerged)
        {
            var folder = GetFolder(dataSource);
            if (folder == null || serializedConnections == null)
            {
                return false;
            }

            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + Extension), serializedConnections, new UTF8Encoding(false));
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
        }

        public override Connection[] Restore(string historyId, string dataSourceName)
        {
            var folder = GetFolder(DataSourceManager.DataSource);
            if (folder == null || string.IsNullOrEmpty(historyId))
            {
                return null;
            }

            var fileName = Path.Combine(folder, Path.GetFileName(historyId));
            return File.Exists(fileName) ? ImportExportManager.ReadConnectionsFromRDMFile(fileName) : null;
        }

        private static string GetFolder(BaseConnectionDataSource dataSource)
        {
            var directory = FileManager.GetDataSourceDirectory(dataSource);
            return directory == null ? null : Path.Combine(directory, "Backups");
        }
    }
}
