using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The security of a user beyond the user's rights, saved as XML in the user's security
    /// (<c>UserSecurityEntity.CustomSecurity</c>): the offline mode allowed, how the user logs in to a database, and the
    /// user's own settings of the data source.
    /// </summary>
    public class CustomSecurity : BaseCustomSecurity
    {
        private DataSourceUserSettings userSettings;

        public string AzureADFederation { get; set; }

        public bool ContainedDatabaseUser { get; set; }

        /// <summary>
        /// The roles given to the user besides those of the user's groups.
        /// </summary>
        public Guid[] CustomRoles { get; set; } = new Guid[0];

        public bool IntegratedSecurity { get; set; }

        public OfflineMode OfflineMode { get; set; }

        public TlsOption TlsOption { get; set; }

        /// <summary>
        /// Set when the security of the user changed on the data source and must be read again.
        /// </summary>
        [XmlIgnore]
        public bool Invalidated { get; set; }

        /// <summary>
        /// The user's own settings of the data source, read from <see cref="BaseCustomSecurity.UserSettingsValue"/>.
        /// </summary>
        [XmlIgnore]
        public DataSourceUserSettings UserSettings
        {
            get
            {
                return userSettings ?? (userSettings = SerializationManager.LoadObjectFromString<DataSourceUserSettings>(UserSettingsValue) ?? new DataSourceUserSettings());
            }
        }
    }
}
