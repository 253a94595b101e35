using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Utils;
using Daldevel.RemoteDesktopManager.Utils.ExtensionMethod;
using Daldevel.RemoteDesktopManager.Utils.Security;
using Daldevel.Crypto;
using Daldevel.Utils;
using MySqlConnector;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class MariaDBSecuritySubDataSource : MySQLSecuritySubDataSource
    {
        public override string OfflinePasswordValidationWarning
        {
            get { return string.Empty; }
        }
    }
}
