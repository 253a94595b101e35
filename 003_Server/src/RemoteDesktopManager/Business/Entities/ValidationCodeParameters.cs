using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class ValidationCodeParameters
    {
        public string Receipient { get; set; }

        public string SecretKey { get; set; }

        public Guid UserID { get; set; }
    }
}
