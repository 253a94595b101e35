using System.Security;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    /// <summary>
    /// What to quick connect to: the host, the template to use and the credentials to put in the new entry.
    /// </summary>
    public class QuickConnectParameter
    {
        /// <summary>
        /// An entry to use instead of one made from the template.
        /// </summary>
        public Connection Connection { get; set; }

        public OpenConnectionMode ConnectionMode { get; set; }

        public string CredentialID { get; set; }

        public string Domain { get; set; }

        public string DynamicCredentialID { get; set; }

        public string HostName { get; set; }

        public SecureString Password { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The template (entry type) the entry is made from.
        /// </summary>
        public string QuickConnectType { get; set; }

        public string RDGateway { get; set; }

        public string TabTitle { get; set; }

        public string UserName { get; set; }
    }
}
