/*
 * Keeps the MySQL security behaviour unchanged except that the offline password validation warning
 * is an empty string.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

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
