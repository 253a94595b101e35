using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The information part of a <see cref="Connection"/>: contact, keywords, expiration, machine, password history.
    /// </summary>
    public class ConnectionMetaInformation
    {
        public ContactConnectionType ContactType { get; set; }

        public string ConnectionSubType { get; set; }

        public string Keywords { get; set; }

        public string Domain { get; set; }

        public string Department { get; set; }

        public string MAC { get; set; }

        public string ServerHomePageUrl { get; set; }

        public string ServerRemoteManagementUrl { get; set; }

        public DateTime? Expiration { get; set; }

        public DateTime? WarrantyExpiration { get; set; }

        [XmlIgnore]
        public bool IsExpired
        {
            get { return Expiration.HasValue && Expiration.Value < DateTime.Now; }
        }

        public DefaultBoolean AllowMultipleConnections { get; set; }

        public bool IsJumpHost { get; set; }

        public bool JumpForceNewSession { get; set; }

        public PasswordHistoryItem[] PasswordHistory { get; set; } = new PasswordHistoryItem[0];

        public string SafePasswordHistory { get; set; }

        [XmlIgnore]
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Keywords)
                    && string.IsNullOrEmpty(Domain)
                    && string.IsNullOrEmpty(MAC)
                    && string.IsNullOrEmpty(ServerHomePageUrl)
                    && string.IsNullOrEmpty(ServerRemoteManagementUrl)
                    && !Expiration.HasValue;
            }
        }

        /// <summary>
        /// Adds the password to the history unless it is empty or already the last one kept.
        /// </summary>
        /// <param name="password">The password to keep.</param>
        /// <param name="isPrevious">True when the password is the one the entry had before the current one: it goes first.</param>
        public void SavePasswordHistory(string password, bool isPrevious)
        {
            if (string.IsNullOrEmpty(password))
            {
                return;
            }

            var history = (PasswordHistory ?? new PasswordHistoryItem[0]).ToList();
            var last = isPrevious ? history.FirstOrDefault() : history.LastOrDefault();
            if (last != null && last.Password == password)
            {
                return;
            }

            var item = new PasswordHistoryItem { Password = password, ModifiedDateTime = DateTime.Now };
            if (isPrevious)
            {
                history.Insert(0, item);
            }
            else
            {
                history.Add(item);
            }

            PasswordHistory = history.ToArray();
        }

        public void SavePasswordHistory(PasswordListItem[] passwordList)
        {
            if (passwordList == null)
            {
                return;
            }

            for (int index = 0; index < passwordList.Length; index++)
            {
                if (passwordList[index] != null)
                {
                    SavePasswordHistory(passwordList[index].Password, false);
                }
            }
        }

        public List<PasswordHistoryItem> ClonePasswordHistoryList()
        {
            if (PasswordHistory == null)
            {
                return null;
            }

            return PasswordHistory.Where(item => item != null).Select(item => item.Clone()).ToList();
        }

        public ConnectionMetaInformation Clone()
        {
            var clone = (ConnectionMetaInformation)MemberwiseClone();
            var history = ClonePasswordHistoryList();
            clone.PasswordHistory = history == null ? null : history.ToArray();
            return clone;
        }
    }
}
