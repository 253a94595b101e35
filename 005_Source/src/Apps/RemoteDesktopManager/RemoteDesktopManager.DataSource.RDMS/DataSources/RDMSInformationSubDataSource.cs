/*
 * Appends a data source information table to the StringBuilder when the parent is an
 * RDMSConnectionDataSource. Rows come from the client's data source info, the login info, the
 * offline settings at several levels and the current repository. If the parent is another type or
 * the client returns no info, nothing is written.
 */
using System;
using System.Globalization;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMSInformationSubDataSource : InformationSubDataSource
    {
        protected override void AddDetails(StringBuilder sb, OfflineMode offlineMode, string offlineFilePath, string department)
        {
            // With the as-cast, a parent of any other type yields null and ends the method before
            // any output.
            RDMSConnectionDataSource ds = Parent as RDMSConnectionDataSource;

            if (ds == null)
                return;

            // This runs before the header is written, so a null result leaves sb untouched rather
            // than holding an empty section.
            DataSourceInfoEntity dsInfo = ds.Client.GetDataSourceInfo();
            if (dsInfo == null)
                return;

            DataSourceInformationManager.AddHeader(sb, UIResources.mnuMyDataSourceInfo, "Data Source Info");
            // The table opened here is closed only by EndTable at the end, so any row added later
            // must stay between the two calls.
            DataSourceInformationManager.BeginTable(sb, null, "dsinfotable", "tableClass", null);

            DataSourceInformationManager.AddRow(sb, UIResources.lblName,        dsInfo.Name);
            DataSourceInformationManager.AddRow(sb, UIResources.lblDescription, dsInfo.Description);
            DataSourceInformationManager.AddRow(sb, UIResources.lblServerUrl, ds.Server);
            DataSourceInformationManager.AddRow(sb, UIResources.gbDataSourceType, LocalizationManager.GetEnumText(DataSourceManager.DataSource.DataSourceType));
            DataSourceInformationManager.AddRow(sb, UIResources.lblDataSourceID, ds.ID.ToString().ToUpperInvariant());
            DataSourceInformationManager.AddRow(sb, UIResources.lblDatabaseID,  ds.DBID.ToUpperInvariant());
            DataSourceInformationManager.AddRow(sb, UIResources.lblServiceType, "Microsoft Remote Desktop Management System");

            // Host and database version rows appear only when login info exists.
            if (ds.LoginInfo != null)
            {
                DataSourceInformationManager.AddRow(sb, UIResources.lblHost,     ds.LoginInfo.ServerVersion);
                DataSourceInformationManager.AddRow(sb, UIResources.lblDatabase, "Version " + ds.LoginInfo.DatabaseVersion.ToString(CultureInfo.InvariantCulture));
            }

            // The login type row also needs a user, because it reads that user's security
            // settings.
            if (ds.LoginInfo != null && ds.LoginInfo.User != null)
                DataSourceInformationManager.AddRow(sb, UIResources.lblLoginType, ds.LoginInfo.User.UserSecurity.ServerUserTypeString);

            // The offline mode row takes two extra values: the formatted size of the parent's
            // offline file and the offline file path.
            DataSourceInformationManager.AddRow(sb, UIResources.lblOfflineMode,          LocalizationManager.GetEnumText(offlineMode), FormatManager.FormatFileSize(OfflineManager.OfflineFileSize(Parent)), offlineFilePath);

            // Both label and value get this prefix, so the rows below read as sub-items of the
            // offline mode row.
            string indent = "    ";

            DataSourceInformationManager.AddRow(sb, indent + UIResources.lblGroupPolicySettings, indent + LocalizationManager.GetEnumText(PolicyManager.Policy.OfflineMode));
            DataSourceInformationManager.AddRow(sb, indent + UIResources.lblDataSourceSettings, indent + LocalizationManager.GetEnumText(ConnectionManager.DataSourceSettings.OfflineMode));
            DataSourceInformationManager.AddRow(sb, indent + UIResources.lblUserSettings, indent + LocalizationManager.GetEnumText(SecurityManager.CustomSecurity.OfflineMode));

            // When the parent's offline mode is Custom or Disabled, the row shows the session
            // caching type instead of the mode.
            if (OfflineMode.Custom == Parent.OfflineMode || OfflineMode.Disabled == Parent.OfflineMode)
                DataSourceInformationManager.AddRow(sb, indent + UIResources.lblDataSourceConfig, indent + LocalizationManager.GetEnumText(Parent.SessionCachingType));
            else
                DataSourceInformationManager.AddRow(sb, indent + UIResources.lblDataSourceConfig, indent + LocalizationManager.GetEnumText(Parent.OfflineMode));

            // A null repository counts as allowing offline.
            string vaultAllowOffline = ConnectionManager.DataSource.Repository == null || ConnectionManager.DataSource.Repository.IsAllowedOffline ? UIResources.lblAllowOffline : BusinessResources.OfflineMode_Disabled;

            DataSourceInformationManager.AddRow(sb, indent + UIResources.lblVault, indent + vaultAllowOffline);

            // This second, unindented vault row shows the repository name rather than its offline
            // status.
            DataSourceInformationManager.AddRow(sb, UIResources.lblVault, RepositoryManager.RepositoryName);

            DataSourceInformationManager.EndTable(sb);
        }
    }
}
