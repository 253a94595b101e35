using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class CheckOutParameters
    {
        public string Comment { get; set; }

        public Guid ConnectionID { get; set; }

        public DateTime? ExpirationDate { get; set; }
    }
}
