using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.Server.ApiWrapper.Models;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Converts the permissions of a data source between the model of the server API and <see cref="DataSourcePermission"/>.
    /// </summary>
    public static class DataSourcePermissionModelExtensions
    {
        /// <summary>
        /// Replaces the permissions of the model by the given ones.
        /// </summary>
        public static void FillFromPermissions(this DataSourcePermissionModel model, DataSourcePermission[] permissions)
        {
            model.Overrides = new Dictionary<string, SecurityRoleOverride>();
            model.Roles = new Dictionary<string, string[]>();

            foreach (var permission in (permissions ?? new DataSourcePermission[0]).Where(p => p != null))
            {
                string right = permission.Right.ToString();
                model.Overrides[right] = permission.Override;
                if (permission.Roles != null)
                {
                    model.Roles[right] = permission.Roles;
                }
            }
        }

        /// <summary>
        /// The permissions of the model, one for each right it holds (rights this version does not know are left out).
        /// </summary>
        public static DataSourcePermission[] ToArray(this DataSourcePermissionModel model)
        {
            var result = new List<DataSourcePermission>();
            if (model?.Overrides == null)
            {
                return result.ToArray();
            }

            foreach (var entry in model.Overrides)
            {
                SecurityRoleDataSourceRight right;
                if (!Enum.TryParse(entry.Key, out right))
                {
                    continue;
                }

                string[] roles = null;
                model.Roles?.TryGetValue(entry.Key, out roles);
                result.Add(new DataSourcePermission { Right = right, Override = entry.Value, Roles = roles });
            }

            return result.ToArray();
        }
    }
}
