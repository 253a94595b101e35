using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The checks of the user names of an RDM Server.
    /// </summary>
    public partial class RDMSSecuritySubDataSource
    {
        private static readonly char[] InvalidUserNameChars = { '"', '[', ']', ':', '|', '<', '>', '+', '=', ';', ',', '?', '*' };

        /// <summary>
        /// Whether the name can be the one of a server user: not empty; a Windows user is written DOMAIN\user or
        /// user@domain; a new user's name holds none of the characters a server login refuses.
        /// </summary>
        public static bool Validate(string userName, bool integratedSecurity, bool isNew)
        {
            if (string.IsNullOrWhiteSpace(userName) || userName.Trim() != userName)
            {
                return false;
            }

            if (integratedSecurity && !userName.Contains("\\") && !userName.Contains("@"))
            {
                return false;
            }

            if (isNew && (userName.IndexOfAny(InvalidUserNameChars) >= 0 || userName.Any(char.IsControl)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whether the user name is the one the offline copy was made for (the only user that may open it).
        /// </summary>
        public bool ValidateUserCredentials(string userName, bool showError)
        {
            string offlineUserName = DataSource?.OfflineEngine?.OfflineUserName;
            bool valid = !string.IsNullOrEmpty(userName) && string.Equals(userName, offlineUserName, StringComparison.OrdinalIgnoreCase);

            if (!valid && showError)
            {
                UIService.ShowErrorMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
            }

            return valid;
        }
    }
}
