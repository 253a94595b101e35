using System;

namespace Daldevel.RemoteDesktopManager.Business.Results
{
    public partial class ConnectionStateInformationDetail
    {
        public string Comment { get; set; }

        public Guid ConnectionID { get; set; }

        public DateTime CreationDate { get; set; }

        public string CreationLoggedUserName { get; set; }

        public string CreationUsername { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public string MachineName { get; set; }

        public Guid? RepositoryID { get; set; }

        public Guid UserID { get; set; }
    }
}
