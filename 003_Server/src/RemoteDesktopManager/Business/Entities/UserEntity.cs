using System;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public partial class UserEntity
    {
        public string[] Groups { get; set; }

        public bool SendEmailInvite { get; set; }

        public UserAccountEntity UserAccount { get; set; }

        public UserSecurityEntity UserSecurity { get; set; }

        /// <summary>A new user: a new ID for its account and its security, the same in both.</summary>
        public static UserEntity Create()
        {
            var id = Guid.NewGuid();
            return new UserEntity
            {
                UserAccount = new UserAccountEntity { ID = id },
                UserSecurity = new UserSecurityEntity { ID = id }
            };
        }

        /// <summary>A deep copy of the user (of the same type).</summary>
        public object Clone()
        {
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this), GetType());
        }

        /// <summary>
        /// What describes the user without its secrets: its names and e-mail.
        /// </summary>
        public UserEntity GetMetaData()
        {
            return new UserEntity
            {
                UserAccount = UserAccount == null ? null : new UserAccountEntity { ID = UserAccount.ID, FullName = UserAccount.FullName, Email = UserAccount.Email },
                UserSecurity = UserSecurity == null ? null : new UserSecurityEntity { ID = UserSecurity.ID, Name = UserSecurity.Name, UPN = UserSecurity.UPN }
            };
        }

        /// <summary>The user written as XML.</summary>
        public string ToXml()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(GetType()).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}
