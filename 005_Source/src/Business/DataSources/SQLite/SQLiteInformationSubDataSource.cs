/*
 * Builds the information section for a SQLite data source, hiding the general and sessions
 * sections and writing one table of database file details.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Text;
using Daldevel.Utils;
using System.IO;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLite
{
    public class SQLiteInformationSubDataSource : InformationSubDataSource
    {
        protected override bool ShowGeneral
        {
            get { return false; }
        }

        protected override bool ShowSessions
        {
            get { return false; }
        }

        /// <summary>
        /// Writes nothing unless the parent is a SQLiteConnectionDataSource.
        /// </summary>
        protected override void AddDetails(StringBuilder sb, OfflineMode offlineMode, string offlineFilePath, string department)
        {
            var ds = Parent as SQLiteConnectionDataSource;
            if (null == ds)
                return;

            // When the size lookup returns -1 the text stays as the version alone; otherwise " - "
            // and the formatted file size are appended.
            string version = "Version " + Version;
            string databasePath = ds.DatabasePathExpanded;
            long length = Daldevel.Utils.FileUtils.GetFileSize(databasePath);
            if (length != -1)
                version += " - " + FormatManager.FormatFileSize(length);

            DataSourceInformationManager.AddHeader(sb, UIResources.mnuMyDataSourceInfo, "datasource_information");
            DataSourceInformationManager.BeginTable(sb, null, "col25p", "col75p", null);
            // The row shows the file name with the version text and carries the full expanded
            // path.
            DataSourceInformationManager.AddRow(sb, UIResources.lblDatabase, Path.GetFileName(databasePath), version, databasePath, null);
            DataSourceInformationManager.AddRow(sb, UIResources.gbDataSourceType, LocalizationManager.GetEnumText(ds.DataSourceType), null, null, null);
            DataSourceInformationManager.AddRow(sb, UIResources.lblRequiresPassword, ds.RequiresPassword, null);
            // Backup counts as configured for any BackupConnectionType other than zero.
            DataSourceInformationManager.AddRow(sb, UIResources.lblBackupConfigured, ds.BackupConnectionType != 0, null);
            DataSourceInformationManager.EndTable(sb);
        }
    }
}
