using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads and writes the domain of a user name: DOMAIN\user (down-level) or user@domain (user principal name).
    /// </summary>
    public static class DomainManager
    {
        public static bool ContainsDomain(string userName)
        {
            return !string.IsNullOrEmpty(userName) && (userName.IndexOf('\\') > 0 || userName.IndexOf('@') > 0);
        }

        /// <summary>
        /// Adds the domain to a user name that has none.
        /// </summary>
        public static string EnsureDomain(string userName, string domain)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(domain) || ContainsDomain(userName))
            {
                return userName;
            }

            return domain + "\\" + userName;
        }

        /// <summary>
        /// The domain written in the user name, empty when there is none.
        /// </summary>
        public static string GetDomain(string userName)
        {
            return SplitDomainAndUserName(userName, out var domain, out _) ? domain : string.Empty;
        }

        /// <summary>
        /// The user name with its domain (DOMAIN\user), unless it already has one.
        /// </summary>
        public static string GetUserFullName(string domain, string userName)
        {
            return EnsureDomain(userName, domain);
        }

        /// <summary>
        /// Writes the user name with the domain in the specified format.
        /// </summary>
        public static string ReplaceDomain(string userName, string domain, ConnectionUserNameFormat format)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return userName;
            }

            if (SplitDomainAndUserName(userName, out var userDomain, out var user))
            {
                domain = string.IsNullOrEmpty(domain) ? userDomain : domain;
            }
            else
            {
                user = userName;
            }

            if (string.IsNullOrEmpty(domain))
            {
                return user;
            }

            switch (format)
            {
                case ConnectionUserNameFormat.UserPrincipalName:
                    return user + "@" + domain;
                case ConnectionUserNameFormat.DownLevelLogonName:
                    return domain + "\\" + user;
                case ConnectionUserNameFormat.UserNameOnly:
                    return user;
                default:
                    return userName;
            }
        }

        /// <summary>
        /// Splits DOMAIN\user or user@domain.
        /// </summary>
        /// <returns>False when the user name has no domain.</returns>
        public static bool SplitDomainAndUserName(string fullUserName, out string domain, out string userName)
        {
            domain = string.Empty;
            userName = fullUserName;
            if (string.IsNullOrEmpty(fullUserName))
            {
                return false;
            }

            var index = fullUserName.IndexOf('\\');
            if (index > 0)
            {
                domain = fullUserName.Substring(0, index);
                userName = fullUserName.Substring(index + 1);
                return true;
            }

            index = fullUserName.LastIndexOf('@');
            if (index > 0 && index < fullUserName.Length - 1)
            {
                domain = fullUserName.Substring(index + 1);
                userName = fullUserName.Substring(0, index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The user name without its domain.
        /// </summary>
        public static string TrimDomain(string userName)
        {
            return SplitDomainAndUserName(userName, out _, out var user) ? user : userName;
        }
    }
}
