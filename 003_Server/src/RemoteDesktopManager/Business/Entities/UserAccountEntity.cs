using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class UserAccountEntity
    {
        public string Email { get; set; }

        public string FullName { get; set; }

        public Guid ID { get; set; }

        public string Password { get; set; }
    }
}
