using System;
using System.IO;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Backups written as HTML pages, without their secrets, in the Backups folder of the data source, to be read; they cannot be restored.
    /// </summary>
    public class HtmlExportBackupDescriptor : BackupDescriptor
    {
        public override BackupConnectionType BackupConnectionType => BackupConnectionType.HtmlExport;

        public override string DestinationName => GetFolder(DataSourceManager.DataSource);

        public override bool IsConfigured => DataSourceManager.DataSource != null;

        public override bool Backup(BaseConnectionDataSource dataSource, string serializedConnections, int entryCount, int count, bool isMerged)
        {
            var folder = GetFolder(dataSource);
            var connections = serializedConnections == null ? null : SerializationManager.LoadObjectFromString<Connection[]>(serializedConnections);
            if (folder == null || connections == null)
            {
                return false;
            }

            try
            {
                var html = HtmlExportManager.Export(connections.ToList(), dataSource.Name, new HtmlExportParameters { Mode = HtmlExportMode.NoSecrets });
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".html"), html, new UTF8Encoding(false));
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
            return null;
        }

        private static string GetFolder(BaseConnectionDataSource dataSource)
        {
            var directory = FileManager.GetDataSourceDirectory(dataSource);
            return directory == null ? null : Path.Combine(directory, "Backups");
        }
    }
}
