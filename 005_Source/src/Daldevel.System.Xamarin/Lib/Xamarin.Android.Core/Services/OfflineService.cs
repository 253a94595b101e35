/*
 * Exposes the application's offline-mode features through IOfflineService by passing each call
 * straight to the static OfflineManager, apart from ServiceName, which reads a constant. The
 * offline flag, mode, password and pending-change state therefore live in OfflineManager, and
 * every instance of this class sees the same values. The class keeps no fields and adds no checks
 * of its own, so ordering rules, null handling and failures all come from OfflineManager.
 */
using RemoteDesktopManager.AddOn.Common;
using Core.Platform;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Drawing.Imaging;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Has no state or constructor logic, so any number of instances can be created and each
    /// behaves identically.
    /// </summary>
    public class OfflineService : IOfflineService
    {
        /// <summary>
        /// Read on every access rather than cached, so the value follows any later change inside
        /// OfflineManager.
        /// </summary>
        public bool AllowExport => OfflineManager.AllowExport;

        public bool HasOfflineChanges => OfflineManager.HasOfflineChanges;

        /// <summary>
        /// Reflects the current OfflineManager state, which GoOffline, GoOfflineFromException and
        /// GoOnline below ask the manager to change.
        /// </summary>
        public bool IsOffline => OfflineManager.IsOffline;

        public bool IsOnlineOrWritableOffline => OfflineManager.IsOnlineOrWritableOffline;

        public OfflineMode OfflineMode => OfflineManager.OfflineMode;

        /// <summary>
        /// Hands back whatever SecureString OfflineManager currently holds, without wrapping it.
        /// </summary>
        public SecureString Password => OfflineManager.Password;

        /// <summary>
        /// Identifies this service by a constant from AddOnConstants rather than anything
        /// OfflineManager reports.
        /// </summary>
        public string ServiceName => AddOnConstants.ServiceNameOfflineService;

        public bool AllowOffline(OfflineMode mode = OfflineMode.Disabled)
        {
            // The result comes only from OfflineManager.AllowOffline(), called here with no
            // arguments.
            return OfflineManager.AllowOffline();
        }

        public void ChangeOfflineSecurity(OfflineSecurity offlineSecurity, string offlinePassword, bool promptForPassword)
        {
            OfflineManager.ChangeOfflineSecurity(offlineSecurity, offlinePassword, promptForPassword);
        }

        public void ClearAllOfflineFiles()
        {
            OfflineManager.ClearAllOfflineFiles();
        }

        /// <summary>
        /// The optional report callback defaults to null and is passed through unchanged, so how a
        /// null callback is handled is up to OfflineManager.
        /// </summary>
        public bool ClearCache(BaseConnectionDataSource dataSource, Action<string> report = null)
        {
            return OfflineManager.ClearCache(dataSource, report);
        }

        public void ClearOfflineFile(BaseConnectionDataSource connectionDataSource)
        {
            OfflineManager.ClearOfflineFile(connectionDataSource);
        }

        /// <summary>
        /// Returns whatever connection string OfflineManager builds for the given data source.
        /// </summary>
        public string ConnectionString(BaseConnectionDataSource dataSource)
        {
            return OfflineManager.ConnectionString(dataSource);
        }

        public bool DiagnoseOfflineCache(BaseConnectionDataSource dataSource)
        {
            return OfflineManager.DiagnoseOfflineCache(dataSource);
        }

        public bool LoadSecurity(BaseConnectionDataSource dataSource)
        {
            return OfflineManager.LoadSecurity(dataSource);
        }

        /// <summary>
        /// The Log* methods below each forward one info object or set of values to the matching
        /// OfflineManager logging call.
        /// </summary>
        public void LogConnectionClosed(LogConnectionClosedInfo logConnectionClosedInfo)
        {
            OfflineManager.LogConnectionClosed(logConnectionClosedInfo);
        }

        public void LogConnectionInformation(Connection connection, string dataSourceID, string message)
        {
            OfflineManager.LogConnectionInformation(connection, dataSourceID, message);
        }

        public void LogConnectionOpened(LogConnectionOpenedInfo logConnectionOpenedInfo)
        {
            OfflineManager.LogConnectionOpened(logConnectionOpenedInfo);
        }

        public void LogCredentialsSentToPlugin(LogCredentialsSentToPluginInfo logCredentialsSentToPluginInfo)
        {
            OfflineManager.LogCredentialsSentToPlugin(logCredentialsSentToPluginInfo);
        }

        public void LogMacroScriptToolExecution(LogMacroScriptToolExecutionInfo logMacroScriptToolExecutionInfo)
        {
            OfflineManager.LogMacroScriptToolExecution(logMacroScriptToolExecutionInfo);
        }

        public void LogVPNClosed(LogVPNClosedInfo logVpnClosedInfo)
        {
            OfflineManager.LogVPNClosed(logVpnClosedInfo);
        }

        public void LogVPNOpened(LogVPNOpenedInfo logVpnOpenedInfo)
        {
            OfflineManager.LogVPNOpened(logVpnOpenedInfo);
        }

        /// <summary>
        /// Returns the engine object chosen by OfflineManager for the given data source.
        /// </summary>
        public BaseOfflineEngine GetOfflineEngine(BaseConnectionDataSource dataSource)
        {
            return OfflineManager.GetOfflineEngine(dataSource);
        }

        public RepositoryEntity[] GetOfflineRepositories()
        {
            return OfflineManager.GetOfflineRepositories();
        }

        /// <summary>
        /// Always passes true as the second argument, so callers of this service cannot choose the
        /// other value of that option.
        /// </summary>
        public void GoOffline(BaseConnectionDataSource connectionDataSource)
        {
            OfflineManager.GoOffline(connectionDataSource, true);
        }

        /// <summary>
        /// The bool from OfflineManager is returned unchanged to the caller.
        /// </summary>
        public bool GoOfflineFromException()
        {
            return OfflineManager.GoOfflineFromException();
        }

        public void GoOnline()
        {
            OfflineManager.GoOnline();
        }

        public void MergeOfflineChanges()
        {

        }

        public string OfflineFileName(BaseConnectionDataSource dataSource)
        {
            return OfflineManager.OfflineFileName(dataSource);
        }

        /// <summary>
        /// The size comes back as a long, matching the value OfflineManager reports for that data
        /// source.
        /// </summary>
        public long OfflineFileSize(BaseConnectionDataSource dataSource)
        {
            return OfflineManager.OfflineFileSize(dataSource);
        }

        public bool OfflineModeAvailable(BaseConnectionDataSource connectionDataSource)
        {
            return OfflineManager.OfflineModeAvailable(connectionDataSource);
        }

        /// <summary>
        /// The array is handed over as is.
        /// </summary>
        public void SaveOfflineRepositories(RepositoryEntity[] entities)
        {
            OfflineManager.SaveOfflineRepositories(entities);
        }

        /// <summary>
        /// The raw content string is passed on without parsing or validation here.
        /// </summary>
        public void SetUserOverrides(string content)
        {
            OfflineManager.SetUserOverrides(content);
        }
    }
}
