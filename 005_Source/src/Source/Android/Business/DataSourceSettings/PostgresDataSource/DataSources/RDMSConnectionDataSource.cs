/*
 * Part of a data source class that works through a remote server client: most members forward to
 * Client, and several fall back to the base class when the server lacks a feature such as
 * ServerInfo diagnostics, separate settings APIs or remote commands. GetDataSourceSettings(string)
 * downloads the settings and fills dataSourceSettingsConnectionData and connectionDataCache along
 * with the cache ID and version. GetConnections later builds connections from that stored array,
 * so the settings must be loaded before connections are requested. CreateDataSourceAnalysis
 * formats a server diagnostic into a localized text report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Utils;
using Services.Android.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
  public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
  {
    /// <summary>
    /// True only when ServerInfo is set and ArrayUtils.IsNullOrEmpty does not report its alternate
    /// two-factor type array as empty, so this is false before server info is loaded.
    /// </summary>
    private bool HasAlternateTwoFactorTypes
    {
      get
      {
        return this.ServerInfo != null && !Daldevel.Utils.ArrayUtils.IsNullOrEmpty((Array) this.ServerInfo.AvailableAlternateTwoFactorTypes);
      }
    }

    /// <summary>
    /// The base state is assigned first; the type-specific part runs only for another
    /// RDMSConnectionDataSource and copies this instance's credentials and options into the passed
    /// data source.
    /// </summary>
    public override void Assign(BaseConnectionDataSource dataSource)
    {
      base.Assign(dataSource);
      if (!(dataSource is RDMSConnectionDataSource connectionDataSource))
        return;
      connectionDataSource.Password = this.Password;
      connectionDataSource.AlwaysAskForPassword = this.AlwaysAskForPassword;
      connectionDataSource.PromptForUserName = this.PromptForUserName;
      connectionDataSource.PopupLicenseExpiration = this.PopupLicenseExpiration;
      connectionDataSource.Server = this.Server;
      connectionDataSource.PromptForOfflineMode = this.PromptForOfflineMode;
      connectionDataSource.SessionCachingType = this.SessionCachingType;
      connectionDataSource.UseAzureADAuthentication = this.UseAzureADAuthentication;
      connectionDataSource.UserName = this.UserName;
      connectionDataSource.UseWindowsAuthentication = this.UseWindowsAuthentication;
    }

    public override void BackupNow()
    {
      this.Client.BackupNow();
    }

    public override bool CanMigrateDataSource()
    {
      return true;
    }

    public override void ClearCredentials()
    {
      base.ClearCredentials();
      // Credentials are reset to empty strings, not null.
      this.Password = string.Empty;
      this.UserName = string.Empty;
    }

    public override string CreateDataSourceAnalysis()
    {
      // When the server offers no diagnostics, the generic base report is used and the server is
      // not queried.
      if (!this.ServerInfo.SupportsServerDiagnostics)
        return base.CreateDataSourceAnalysis();
      ServerDiagnostic diag = this.clientWebApi.GetServerDiagnostic();
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_DataSourceId + ConnectionManager.DataSource.ID.ToString());
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_Name + diag.ServerName);
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_Description + diag.ServerDescription);
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_ServerVersion + diag.ServerVersion);
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_DBVersion + diag.DBVersion.ToString());
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_CurrentRepositoryID + diag.CurrentRepositoryId.ToString());
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_CurrentRepository + diag.CurrentRepositoryName);
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_DataSourceType + ConnectionManager.DataSource.TypeName);
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_Size + FormatManager.FormatByteToString(diag.EntriesSize, false));
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_GeneralData + FormatManager.FormatByteToString(diag.SettingsSize, false));
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_AccessData + FormatManager.FormatByteToString(diag.UserSpecificSettingsSize, false));
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_Provider + diag.ConnectionProtocol);
      // The database line starts with the read-write offline flag as text, and mode, engine and
      // restriction details are appended when either read-write or read-only offline is allowed.
      string str = OfflineManager.AllowOffline(OfflineMode.ReadWrite).ToString();
      if (OfflineManager.AllowOffline(OfflineMode.ReadWrite) || OfflineManager.AllowOffline(OfflineMode.ReadOnly))
        str = str + CultureManager.Message_DataSourceInformationContent_Analysis_OfflineMode + OfflineManager.OfflineMode.ToString() + CultureManager.Message_DataSourceInformationContent_Analysis_OfflineEngine + OfflineManager.OfflineEngineType.ToString() + MsgResources.Offline_Mode_Restricted_States;
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_CurrentDatabase + str);
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_ConnectionAllowStates + diag.AllowConnectionStates.ToString());
      stringBuilder.AppendLine(string.Empty);
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_Repositories, (object) diag.RepositoryCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_Entries, (object) diag.EntryCount, (object) diag.ItemCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_SQLConnections, (object) diag.SessionCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_DataEntries, (object) diag.DataEntryCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_Credentials, (object) diag.CredentialCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_SubConnections, (object) diag.SubConnectionCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_Documents, (object) diag.DocumentCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_Contacts, (object) diag.ContactCount));
      // Connection count sums sessions, data entries, credentials, sub-connections, documents and
      // contacts, e.g. 10+2+3+4+1+0 = 20.
      int num = diag.SessionCount + diag.DataEntryCount + diag.CredentialCount + diag.SubConnectionCount + diag.DocumentCount + diag.ContactCount;
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_Connections, (object) num));
      stringBuilder.AppendLine(string.Empty);
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_ToolConnections, (object) diag.SessionToolCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_Group, (object) diag.GroupCount));
      // The total adds tool entries and groups but takes sub-connections back out: with the
      // numbers above plus 5 tools and 6 groups, 20+5+6-4 = 27.
      int port = num + diag.SessionToolCount + diag.GroupCount - diag.SubConnectionCount;
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_TotalConnections, (object) port));
      stringBuilder.AppendLine(string.Empty);
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_VirtualFolders, (object) diag.VirtualFolderCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_CustomImages, (object) diag.CustomImageCount));
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_RTFNotes, (object) diag.RTFNoteCount));
      stringBuilder.AppendLine(string.Empty);
      // The content cache version comes from the local DataSourceManager data source as hex, not
      // from the server diagnostic.
      stringBuilder.AppendLine(string.Format(CultureManager.Message_DataSourceInformationContent_Analysis_ContentCacheVersion, (object) DataSourceManager.DataSource.ConnectionCacheVersion.ToHex(false)));
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_SecurityVersion + diag.ConnectionServerVersion);
      stringBuilder.AppendLine(CultureManager.Message_DataSourceInformationContent_Analysis_ConnectionCacheVersion + diag.ConnectionHistoryVersion);
      return stringBuilder.ToString();
    }

    public override bool DeleteConnection(Connection connection)
    {
      return this.Client.DeleteConnection(connection);
    }

    public override bool DeleteDataSourceSettingHistory(int historyId)
    {
      return this.Client.DeleteDataSourceSettingHistory(historyId);
    }

    public override void DisableDataSourcePassword()
    {
      base.DisableDataSourcePassword();
      // Clearing the stored password and forcing AlwaysAskForPassword means the user must type the
      // password at the next connection.
      this.SafePassword = string.Empty;
      this.AlwaysAskForPassword = true;
    }

    public override void Dispose()
    {
      // Only the web API client's link back to this data source is cleared here.
      this.clientWebApi.DataSource = null;
    }

    public override void ExecuteBatchRemoteCommands(RemoteCommandBatchContext batch)
    {
      // Without server-side remote command support the base implementation runs; otherwise
      // RemoteCommandHelper is given Client.ExecuteBatchRemoteCommands as the transport.
      if (!this.SupportRemoteCommandsThroughDataSource)
      {
        base.ExecuteBatchRemoteCommands(batch);
        return;
      }
      RemoteCommandHelper.ExecuteBatchRemoteCommands(batch, new Func<RemoteCommandBatchInput, RemoteCommandBatchResult>(this.Client.ExecuteBatchRemoteCommands));
    }

    public override T ExecuteRemoteCommand<T, U>(
      string commandName,
      ConnectionContext context,
      U parameter)
    {
      return !this.SupportRemoteCommandsThroughDataSource ? base.ExecuteRemoteCommand<T, U>(commandName, context, parameter) : RemoteCommandHelper.ExecuteRemoteCommand<T, U>(commandName, context, parameter, new Func<string, RemoteCommandInput, RemoteCommandResult>(this.Client.ExecuteRemoteCommand));
    }

    public override BackupJobEntity GetBackupJob()
    {
      return this.Client.GetBackupJob();
    }

    public override Connection[] GetConnections()
    {
      // The stopwatch is disposed when the using block ends, so it covers building and validating
      // the list.
      using (StartDebugStopwatch())
      {
        // Reads the array stored by the last GetDataSourceSettings call, so this reflects the most
        // recently loaded repository.
        List<Connection> connectionList = this.AddConnectionsFromEntityData(this.dataSourceSettingsConnectionData);
        // Repository integrity is checked on the whole list before it is turned into an array.
        this.ValidateRepositoryIntegrity((IEnumerable<Connection>) connectionList);
        return connectionList.ToArray();
      }
    }

    public override Connection[] GetConnectionsWithMultiVaultFilter(
      Guid[] repositoryIDs,
      MultiVaultSearchItemParameters searchParameters)
    {
      // Unlike GetConnections, this queries the server directly and does not touch the cached
      // settings data.
      ConnectionInfoEntity[] connectionData = this.Client.GetConnectionsWithMultiVaultFilter(repositoryIDs, searchParameters);
      return this.AddConnectionsFromEntityData(connectionData).ToArray();
    }

    public override ConnectionType[] GetConnectionTypes(Guid[] repositoryIDs)
    {
      return this.Client.GetConnectionTypes(repositoryIDs);
    }

    public CredentialEntryDetails GetCredentialEntryDetails(Guid connectionId)
    {
      return this.Client.GetCredentialEntryDetails(connectionId);
    }

    public EntrySummary GetCredentialTree(Guid repositoryId)
    {
      EntrySummary credentialsTree = this.Client.GetCredentialsTree(repositoryId);
      // Tags in the returned tree are processed in place before it is handed back.
      this.ProcessTags(credentialsTree);
      return credentialsTree;
    }

    public override BackupLogEntity[] GetDatabaseBackupLogs(
      BackupJobEntity backupJobEntity)
    {
      // A null job yields null without a server call; otherwise the job ID is sent as a string.
      return backupJobEntity == null ? (BackupLogEntity[]) null : this.Client.GetDatabaseBackupLogs(backupJobEntity.ID.ToString());
    }

    public override DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
    {
      return this.Client.GetDataSourceSettingHistories();
    }

    public override string GetDataSourceSettingHistoryData(int historyID)
    {
      return this.Client.GetDataSourceSettingHistoryData(historyID);
    }

    public override DataSourceSettings GetDataSourceSettings()
    {
      RepositoryEntity[] repositories = this.Security.GetRepositories(true);
      string repositoryId = Daldevel.RemoteDesktopManager.Managers.RepositoryManager.RepositoryID;
      // If the server returns repositories and none matches the current RepositoryManager ID, the
      // first returned repository is used instead; with an empty list the current ID is kept.
      if (repositories.Length != 0 && repositories.All<RepositoryEntity>((Func<RepositoryEntity, bool>) (_ => _.ID != Guid.Parse(repositoryId))))
        repositoryId = ((IEnumerable<RepositoryEntity>) repositories).First<RepositoryEntity>().ID.ToString();
      return this.GetDataSourceSettings(repositoryId);
    }

    public DataSourceSettings GetDataSourceSettings(string repositoryID)
    {
      // A failed Windows authentication check shows an error and aborts with the same exception as
      // a user cancel.
      if (!CheckWindowsAuthentication())
      {
        UIService.ShowErrorMessage(MsgResources.WindowsAuthenticationIsDisabled, false);
        throw new UserCancelConnectionException();
      }
      // Cleared first so a response without connections leaves no stale array from a previous
      // repository.
      this.dataSourceSettingsConnectionData = (ConnectionInfoEntity[]) null;
      // The current cache ID and version are sent so the server can tell whether the client's copy
      // is still current.
      DataSourceSettingsEntity dataSourceSettingsEntity = this.Client.GetData(this.ConnectionCacheID, this.ConnectionCacheVersion, repositoryID);
      // A user cancel in the client or a null response both abort the load.
      if (this.Client.UserCanceled || dataSourceSettingsEntity == null)
        throw new UserCancelConnectionException();
      if (dataSourceSettingsEntity.IncludeConnections)
      {
        // Intelligent caching tracks the server's intelligent cache ID; every other caching type
        // tracks the plain connection cache ID.
        this.ConnectionCacheID = this.SessionCachingType == SessionCachingType.Intelligent ? dataSourceSettingsEntity.IntelligentCacheID : dataSourceSettingsEntity.ConnectionCacheID;
        this.ConnectionCacheVersion = dataSourceSettingsEntity.Version;
        // The repository is resolved in order: the object sent by the server, then the default
        // repository when the ID is empty or equals the compatibility default entry name,
        // otherwise a lookup of the sent ID.
        if (dataSourceSettingsEntity.Repository != null)
        {
          this.RepositoryID = dataSourceSettingsEntity.Repository.ID.ToString();
          this.Repository = dataSourceSettingsEntity.Repository;
        }
        else if (string.IsNullOrEmpty(dataSourceSettingsEntity.RepositoryID) || dataSourceSettingsEntity.RepositoryID == CompatibilityUtils.CompatibilityResult.DefaultEntryName.Value)
        {
          this.RepositoryID = Daldevel.RemoteDesktopManager.Managers.BusinessManager.RepositoryService.DefaultRepositoryIDString;
          this.Repository = this.Security.GetRepository(this.RepositoryID);
        }
        else
        {
          this.RepositoryID = dataSourceSettingsEntity.RepositoryID;
          this.Repository = this.Security.GetRepository(this.RepositoryID);
        }
        // When the server says the client copy is current, it sends no connections and the array
        // kept from an earlier load is reused.
        if (dataSourceSettingsEntity.IsConnectionCached)
        {
          this.dataSourceSettingsConnectionData = connectionDataCache;
        }
        else
        {
          this.dataSourceSettingsConnectionData = dataSourceSettingsEntity.Connections;
          // Fresh connections are also kept in connectionDataCache so a later cached response can
          // reuse them.
          this.connectionDataCache = dataSourceSettingsEntity.Connections;
        }
      }
      return this.EntityToDataSourceSettings(dataSourceSettingsEntity);
    }

    public override IPermissionsProvider GetPermissionsProvider()
    {
      // With separate settings APIs the permissions come from the server and are wrapped in
      // PermissionsProviderImpl; otherwise the base provider is used.
      return !this.ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs ? base.GetPermissionsProvider() : (IPermissionsProvider) new RDMSConnectionDataSource.PermissionsProviderImpl(this.Client.GetDataSourcePermissions());
    }

    public override DataSourceSettings GetEditDataSourceSettings()
    {
      // With separate settings APIs the editable settings are fetched from the server instead of
      // being built by the base class.
      return !this.ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs ? base.GetEditDataSourceSettings() : this.Client.GetEditDataSourceSettings();
    }
  }
}
