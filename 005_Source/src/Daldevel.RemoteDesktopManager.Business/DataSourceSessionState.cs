using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The credentials the user opened a data source with, kept for the session.
    /// </summary>
    public class DataSourceSessionState
    {
        public DataSourceSessionState(string dataSourceId)
        {
            this.DataSourceId = dataSourceId;
        }

        public DataSourceSessionState(string dataSourceId, string userName, string domain, SecureString password)
            : this(dataSourceId)
        {
            this.UserName = userName;
            this.Domain = domain;
            this.Password = password;
        }

        public string DataSourceId { get; set; }

        public string Domain { get; set; }

        public SecureString Password { get; set; }

        public string UserName { get; set; }
    }
}
