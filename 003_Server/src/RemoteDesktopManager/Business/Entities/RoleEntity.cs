using System;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A role: kept as a user account of the role type, with the same account, security and groups.
    /// </summary>
    public class RoleEntity : UserEntity
    {
        /// <summary>The ID of the role (the one of its account).</summary>
        [JsonIgnore]
        public Guid ID => UserAccount == null ? Guid.Empty : UserAccount.ID;
    }
}
