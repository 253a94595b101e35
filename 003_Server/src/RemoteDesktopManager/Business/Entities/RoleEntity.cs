using System;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A role: kept as a user account of the role type, with the same account, security and groups.
    /// </summary>
    public class RoleEntity : UserEntity
    {
        /// <summary>A new role: a new ID for its account and its security, marked as a role (user type 1).</summary>
        public RoleEntity()
        {
            var id = Guid.NewGuid();
            UserAccount = new UserAccountEntity { ID = id };
            UserSecurity = new UserSecurityEntity { ID = id, UserType = 1 };
        }

        public RoleEntity(UserAccountEntity userAccount, UserSecurityEntity userSecurity, UserProfileEntity userProfile)
            : base(userAccount, userSecurity, userProfile)
        {
        }

        /// <summary>The ID of the role (the one of its account).</summary>
        [JsonIgnore]
        public Guid ID => UserAccount == null ? Guid.Empty : UserAccount.ID;
    }
}
