using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The user or local override of the credentials of an entry.
    /// </summary>
    public class BaseConnectionOverride
    {
        public Guid ConnectionID { get; set; }

        public bool OverrideCredential { get; set; }

        public Guid CredentialConnectionID { get; set; }

        public string PersonalCredentialConnectionID { get; set; }

        /// <summary>
        /// The user name, domain and password given in the override itself.
        /// </summary>
        public CredentialsConnection Credentials { get; set; }

        /// <summary>
        /// A credential entry whose values are to be copied into <see cref="Credentials"/>.
        /// </summary>
        public Connection CredentialsConnection { get; set; }

        public bool IsEmpty
        {
            get
            {
                return !OverrideCredential
                    && CredentialConnectionID == Guid.Empty
                    && string.IsNullOrEmpty(PersonalCredentialConnectionID)
                    && Credentials == null
                    && CredentialsConnection == null;
            }
        }
    }
}
