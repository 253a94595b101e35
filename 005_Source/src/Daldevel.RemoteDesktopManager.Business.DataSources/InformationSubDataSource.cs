using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Information part of a data source: the HTML information page (general rows, the details of each kind of data
    /// source and the opened sessions).
    /// </summary>
    public class InformationSubDataSource : SubDataSource
    {
        public override bool IsSupported
        {
            get { return Parent != null; }
        }

        protected virtual bool ShowGeneral
        {
            get { return true; }
        }

        protected virtual bool ShowSessions
        {
            get { return true; }
        }

        protected virtual string Server
        {
            get { return null; }
        }

        protected virtual string ServerLabel
        {
            get { return UIResources.lblHost; }
        }

        protected virtual string Database
        {
            get { return null; }
        }

        protected virtual string DatabaseLabel
        {
            get { return UIResources.lblDatabase; }
        }

        /// <summary>Version of the database schema of a database data source.</summary>
        protected string Version
        {
            get
            {
                var database = Parent as DatabaseConnectionDataSource;
                return database == null || database.Upgrader == null ? string.Empty : database.Upgrader.DatabaseVersion.ToString();
            }
        }

        /// <summary>Writes the information page of the data source.</summary>
        public string CreateContent(OfflineMode offlineMode, string offlineFilePath, string department)
        {
            var sb = new StringBuilder();
            if (Parent == null)
                return string.Empty;

            if (ShowGeneral)
            {
                DataSourceInformationManager.AddHeader(sb, UIResources.mnuMyDataSourceInfo, "datasource_general");
                DataSourceInformationManager.BeginTable(sb, null, "col25p", "col75p", null);
                DataSourceInformationManager.AddRow(sb, UIResources.lblName, Parent.Name);
                DataSourceInformationManager.AddRow(sb, UIResources.gbDataSourceType, Parent.TypeName);
                DataSourceInformationManager.AddRow(sb, UIResources.lblDataSourceID, Parent.ID.ToString().ToUpperInvariant());

                if (!string.IsNullOrEmpty(Server))
                    DataSourceInformationManager.AddRow(sb, ServerLabel, Server);

                if (!string.IsNullOrEmpty(Database))
                    DataSourceInformationManager.AddRow(sb, DatabaseLabel, Database);

                DataSourceInformationManager.AddRow(sb, UIResources.lblOfflineMode, LocalizationManager.GetEnumText(offlineMode), null, offlineFilePath, null);
                DataSourceInformationManager.EndTable(sb);
            }

            AddDetails(sb, offlineMode, offlineFilePath, department);

            if (ShowSessions && Parent.Log.IsSupported)
            {
                var opened = Parent.Log.GetOpenedConnections();
                DataSourceInformationManager.BeginTable(sb, null, "col25p", "col75p", null);
                DataSourceInformationManager.AddRow(sb, UIResources.lblSessions, (opened == null ? 0 : opened.Length).ToString());
                DataSourceInformationManager.EndTable(sb);
            }

            return sb.ToString();
        }

        protected virtual void AddDetails(StringBuilder sb, OfflineMode offlineMode, string offlineFilePath, string department)
        {
        }
    }
}
