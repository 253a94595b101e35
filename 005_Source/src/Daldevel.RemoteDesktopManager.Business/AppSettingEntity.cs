using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An application setting stored in the database, with who created and changed it.
    /// </summary>
    public class AppSettingEntity
    {
        public string CreatedByLoggedUserName { get; set; }

        public string CreatedByUserName { get; set; }

        public DateTime? CreationDate { get; set; }

        public bool Encrypt { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public string ModifiedLoggedUserName { get; set; }

        public string ModifiedUserName { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
