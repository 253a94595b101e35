using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RepositoryEntity
    {
        public DateTime CreationDate { get; set; }

        public string Description { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string ModifiedLoggedUserName { get; set; }

        public string ModifiedUserName { get; set; }

        public string SecurityGroup { get; set; }
    }
}
