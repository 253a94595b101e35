using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// The permissions on a data source as the server keeps them: for each right (by name), the override that applies
    /// and, for a custom override, the roles granted it.
    /// </summary>
    public class DataSourcePermissionModel
    {
        public Dictionary<string, SecurityRoleOverride> Overrides { get; set; } = new Dictionary<string, SecurityRoleOverride>();

        public Dictionary<string, string[]> Roles { get; set; } = new Dictionary<string, string[]>();
    }
}
