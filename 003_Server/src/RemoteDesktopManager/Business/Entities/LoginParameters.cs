using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class LoginParameters : ICloneable
    {
        public string Client { get; set; }

        public string LocalMachineName { get; set; }

        public string LocalUserName { get; set; }

        public string Password { get; set; }

        public string Platform { get; set; }

        public string PublicIPAddress { get; set; }

        public string RepositoryID { get; set; }

        public string SafePassword { get; set; }

        public string SafeSessionKey { get; set; }

        public string Twofactor { get; set; }

        public string TwoFactorID { get; set; }

        public bool UseAzureADAuthentication { get; set; }

        public bool UseWindowsAuthentication { get; set; }

        public string Version { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
