using System.Security;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IImportExportService
    {
        void ExportToRDMFile(string fileName, Connection[] connections, bool includeCredentials, bool logExport, bool inludeRelated, SecureString masterKey = null, bool removeAllGroups = false);
    }
}
