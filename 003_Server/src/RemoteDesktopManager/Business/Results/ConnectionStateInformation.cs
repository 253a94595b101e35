using System;

namespace Daldevel.RemoteDesktopManager.Business.Results
{
    public partial class ConnectionStateInformation
    {
        public Guid ConnectionID { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public string MachineName { get; set; }

        public Guid UserID { get; set; }
    }
}
