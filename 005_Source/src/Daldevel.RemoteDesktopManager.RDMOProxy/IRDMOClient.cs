using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// Client of the vendor cloud account (Remote Desktop Manager Online): login, support and error messages, online
    /// backups, custom installers, licences and the online drive.
    /// </summary>
    public interface IRDMOClient
    {
        /// <summary>Bearer token of the logged session; empty before the login.</summary>
        string BearerToken { get; }

        /// <summary>E-mail of the logged account.</summary>
        string Email { get; }

        /// <summary>Set when the user cancelled the login prompt.</summary>
        bool UserCanceled { get; set; }

        RDMOLoginEntity Login(string userName, string password, bool forcePrompt, string source, string twoFactorCode);

        /// <summary>Keeps the session of a successful login for the next requests.</summary>
        void PersistHeader(RDMOLoginEntity loginEntity);

        void Logout();

        /// <summary>Forgets the session and the connection to the server.</summary>
        void ResetWebClient();

        AccountInfoEntity GetAccountInfo();

        RDMOUserLicense[] GetUserLicenses();

        BaseResultEntity SaveUserLicense(RDMOUserLicense userLicense);

        /// <summary>Sends an error report; false when it was not sent.</summary>
        bool SendErrorMessage(string companyName, string email, string details, string message, string content);

        void SendSupportMessage(string companyName, string email, string subject, string message, string sendMessage, string information, List<RDMOEmailAttachment> attachments);

        string[] GetBackupDataSources();

        RDMOBackupHistory[] GetBackupHistory(string dataSourceName);

        RDMOSaveBackupResult SaveBackupHistory(RDMOSaveBackupInfo info, byte[] data);

        RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int historyId, string note);

        RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int historyId, bool star);

        byte[] RestoreBackupHistory(string dataSourceName, int historyId);

        BaseResultEntity DeleteBackup(string dataSourceName);

        BaseResultEntity DeleteBackupHistory(string dataSourceName, int historyId);

        RDMOCustomInstaller[] GetCustomInstallers();

        RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates();

        BaseResultEntity AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data);

        BaseResultEntity DeleteCustomInstaller(string customInstallerID);

        RDMODriveDataSourceInfo[] GetDriveDataSources();

        /// <summary>Address of the connections file of the online drive.</summary>
        string GetDriveConnectionsFileUrl(string fileName);
    }
}
