using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credentials given from PowerShell for a data source, used instead of asking the user.
    /// </summary>
    public class DataSourcePowerShellCredentials
    {
        public DataSourcePowerShellCredentials(string dataSourceId, string userName, SecureString password)
        {
            this.DataSourceId = dataSourceId;
            this.UserName = userName;
            this.Password = password;
        }

        public string DataSourceId { get; }

        public SecureString Password { get; }

        public string UserName { get; }
    }
}
