/*
 * Records one past password of a credential with who created it and when; EncryptedPassword is
 * excluded from JSON, while the plain Password is not.
 */
using Newtonsoft.Json;
using System;
using System.Security;

namespace Daldevel.Server.Pam.Dto
{
    public class PamPasswordHistory
    {
        public Guid ID { get; set; }
        public Guid CredentialID { get; set; }
        public string Username { get; set; }
        public string DomainName { get; set; }
        [JsonIgnore]
        public string EncryptedPassword { get; set; }
        public string Password { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
