using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The user signed in to the online service and its rights on the data source.
    /// </summary>
    public class RDMOUserInfo
    {
        public bool CanAdd { get; set; }

        public bool CanDelete { get; set; }

        public bool CanEdit { get; set; }

        public string ConnectionOverrides { get; set; }

        /// <summary>
        /// The user's custom security settings (serialized).
        /// </summary>
        public string CustomSecurity { get; set; }

        public string FullName { get; set; }

        public bool HasAccessLauncher { get; set; }

        public bool HasAccessPVM { get; set; }

        public bool HasAccessRDM { get; set; }

        public bool HasAccessWeb { get; set; }

        public bool HasAccessWebLogin { get; set; }

        public Guid ID { get; set; }

        public bool IsAdministrator { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsOwner { get; set; }

        public string Name { get; set; }
    }
}
