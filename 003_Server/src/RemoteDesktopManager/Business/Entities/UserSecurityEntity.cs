using System;
using System.Data;
using Daldevel.Utils;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class UserSecurityEntity
    {
        public string Assigned { get; set; }

        public int? AuthenticationType { get; set; }

        /// <summary>Whether the SQL login of the user is deleted with the user (the data source decides by default).</summary>
        public DefaultBoolean DeleteSQLLogin { get; set; } = DefaultBoolean.Default;

        public bool HasAccessLauncher { get; set; }

        public bool HasAccessPVM { get; set; }

        public bool HasAccessWeb { get; set; }

        public bool HasAccessWebLogin { get; set; }

        public bool IsServerUserTypeAssumed { get; set; }

        public string LoginEmail { get; set; }

        public string Repositories { get; set; }

        public string UPN { get; set; } = string.Empty;

        public int UserLicenceType { get; set; }

        public string UserSettings { get; set; }

        public int UserType { get; set; }

        /// <summary>The custom security of the user as it is stored: encrypted with a key of the user.</summary>
        public string GetProtectCustomSecurity()
        {
            return ProtectUserInformation(ID, CustomSecurity);
        }

        /// <summary>The settings of the user as they are stored: encrypted with a key of the user.</summary>
        public string GetProtectUserSettings()
        {
            return ProtectUserInformation(ID, UserSettings);
        }

        /// <summary>Encrypts an information of a user with a key of the user (null stays null).</summary>
        public static string ProtectUserInformation(Guid userId, string information)
        {
            return string.IsNullOrEmpty(information) ? null : EncryptionUtils.Encrypt(information, UserKey(userId));
        }

        /// <summary>Decrypts an information protected for a user; a value that is not protected is returned as it is.</summary>
        public static string UnprotectUserInformation(Guid userId, string information)
        {
            if (string.IsNullOrEmpty(information))
                return information;

            try
            {
                return EncryptionUtils.Decrypt(information, UserKey(userId));
            }
            catch (Exception)
            {
                return information;
            }
        }

        /// <summary>The security part of a user from a row of the user query (a missing column or a null leaves the default).</summary>
        public static UserSecurityEntity ToEntity(DataRow row)
        {
            var entity = new UserSecurityEntity
            {
                ID = ToGuid(Value(row, "ID")),
                Name = Value(row, "Name") as string,
                UserType = ToInt(Value(row, "UserType")),
                IsAdministrator = ToBool(Value(row, "IsAdministrator")),
                IsEnabled = ToBool(Value(row, "IsEnabled")),
                CanAdd = ToBool(Value(row, "CanAdd")),
                CanDelete = ToBool(Value(row, "CanDelete")),
                CanEdit = ToBool(Value(row, "CanEdit")),
                ServerUserType = (ServerUserType)ToInt(Value(row, "ServerUserType")),
                HasAccessRDM = ToBool(Value(row, "HasAccessRDM")),
                HasAccessPVM = ToBool(Value(row, "HasAccessPVM")),
                HasAccessWeb = ToBool(Value(row, "HasAccessWeb")),
                HasAccessWebLogin = ToBool(Value(row, "HasAccessWebLogin")),
                HasAccessLauncher = ToBool(Value(row, "HasAccessLauncher")),
                UPN = Value(row, "UPN") as string ?? string.Empty,
                LoginEmail = Value(row, "LoginEmail") as string,
                Repositories = Value(row, "Repositories") as string,
                Assigned = Value(row, "Licenses") as string,
                UserLicenceType = ToInt(Value(row, "UserLicenceType"))
            };

            entity.CustomSecurity = UnprotectUserInformation(entity.ID, Value(row, "CustomSecurity") as string);
            entity.UserSettings = UnprotectUserInformation(entity.ID, Value(row, "Data") as string);
            return entity;
        }

        private static string UserKey(Guid userId)
        {
            return "RDMUserInformation" + userId.ToString("N");
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? row[column] : null;
        }

        private static Guid ToGuid(object value)
        {
            if (value == null)
                return Guid.Empty;

            if (value is Guid guid)
                return guid;

            return value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
        }

        private static int ToInt(object value)
        {
            return value == null ? 0 : Convert.ToInt32(value);
        }

        private static bool ToBool(object value)
        {
            return value != null && Convert.ToBoolean(value);
        }

        public bool CanAdd { get; set; }

        public bool CanDelete { get; set; }

        public bool CanEdit { get; set; }

        public string CustomSecurity { get; set; }

        public bool HasAccessRDM { get; set; }

        public Guid ID { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsAdministrator { get; set; }

        public string Name { get; set; }

        public ServerUserType ServerUserType { get; set; }

        /// <summary>The kind of account, as shown to the user.</summary>
        [JsonIgnore]
        public string ServerUserTypeString => ServerUserType.ToString();

        /// <summary>
        /// The vaults the user is given (by ID) in <see cref="Repositories"/>, whatever list format the IDs are kept in.
        /// </summary>
        public RepositoryEntity[] GetRepositories()
        {
            if (string.IsNullOrEmpty(Repositories))
            {
                return new RepositoryEntity[0];
            }

            var ids = System.Text.RegularExpressions.Regex.Matches(Repositories, @"[0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}");
            var result = new RepositoryEntity[ids.Count];
            for (int i = 0; i < ids.Count; i++)
            {
                result[i] = new RepositoryEntity { ID = new Guid(ids[i].Value) };
            }

            return result;
        }
    }
}
