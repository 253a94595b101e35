/*
 * Maps data-provider and data-source types to and from their display names, and reads or rewrites
 * single parameters inside connection strings. Parameter lookups use alias lists such as the host,
 * user-id and password names, tried in order. To write a value, UpdateConnectionStringToNewValue
 * picks the alias already present in the string. If none is present, it picks a provider-specific
 * default and hands off to AddOrUpdateParamInConnectionString. The only shared state is a cached
 * flag recording whether the SQL Server Compact assembly could be loaded.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using ConnectionStringBuilder = System.Data.Common.DbConnectionStringBuilder;
using ProviderType = Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType;
using SourceType = Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionStringManager
    {
        public const string DataProviderOdbcDataProviderDisplayName = ".NET Framework Data Provider for ODBC";
        public const string DataProviderOleDBDataProviderDisplayName = ".NET Framework Data Provider for OLE DB";
        public const string DataProviderOracleDataProviderDisplayName = ".NET Framework Data Provider for Oracle";
        public const string DataProviderSqlDataProviderDisplayName = ".NET Framework Data Provider for SQL Server";
        public const string DataSourceAccessDataSourceDisplayName = "Microsoft Access Database File";
        public const string DataSourceOdbcDataSourceDisplayName = "Microsoft ODBC Data Source";
        public const string DataSourceOracleDataSourceDisplayName = "Oracle Database";
        public const string DataSourceSqlDataSourceDisplayName = "Microsoft SQL Server";
        public const string DataSourceSqlFileDataSourceDisplayName = "Microsoft SQL Server Database File";

        /// <summary>
        /// Null until IsSqlCompactInstalled first runs, then holds the load result so the assembly
        /// probe happens once.
        /// </summary>
        private static bool? isSqlCompactInstalled;

        public static string[] DataProviderDisplayNames
        {
            get
            {
                // Each call builds a new array, so a caller that edits the result cannot change
                // what later callers see.
                return new[]
                {
                    DataProviderOdbcDataProviderDisplayName, DataProviderOleDBDataProviderDisplayName, DataProviderOracleDataProviderDisplayName, DataProviderSqlDataProviderDisplayName
                };
            }
        }

        public static string[] DataSourceDisplayNames
        {
            get
            {
                return new[]
                {
                    DataSourceOdbcDataSourceDisplayName, DataSourceOracleDataSourceDisplayName, DataSourceSqlFileDataSourceDisplayName, DataSourceSqlDataSourceDisplayName, DataSourceAccessDataSourceDisplayName
                };
            }
        }

        public static string[] HostParamNames
        {
            get
            {
                // Alias list for the host parameter, tried in this order by lookups. The
                // default-name helpers depend on the positions: index 0 ("Server") marks a host
                // request, and indexes 2 and 3 are the default names written.
                return new[]
                {
                    "Server", "Source", "Data Source", "DSN", "File Name", "Persist Security Info", "Secure Password", "Dbq"
                };
            }
        }

        public static bool IsSqlCompactInstalled
        {
            get
            {
                // The first call probes the assembly; later calls reuse the cached answer.
                if (!isSqlCompactInstalled.HasValue)
                {
                    try
                    {
                        // LoadWithPartialName returns null when the assembly is not found, and
                        // that maps to false; a load that throws is also treated as not installed.
                        var assembly = Assembly.LoadWithPartialName("System.Data.SqlServerCe");
                        isSqlCompactInstalled = assembly != null;
                    }
                    catch
                    {
                        isSqlCompactInstalled = false;
                    }
                }
                return isSqlCompactInstalled.GetValueOrDefault();
            }
        }

        public static string[] PasswordParamNames
        {
            get
            {
                // Index 0 ("Pwd") marks a password request in GetDefaultParamName; both entries
                // serve as default names.
                return new[]
                {
                    "Pwd", "Password"
                };
            }
        }

        public static string[] UserIdParamNames
        {
            get
            {
                // Index 0 ("Uid") marks a user-id request in GetDefaultParamName; indexes 0 and 1
                // are the default names written.
                return new[]
                {
                    "Uid", "User ID", "userid"
                };
            }
        }

        public static string GetDataProviderDisplayNameFromType(ProviderType providerType)
        {
            switch (providerType)
            {
                case ProviderType.Odbc:
                    return DataProviderOdbcDataProviderDisplayName;

                case ProviderType.OleDB:
                    return DataProviderOleDBDataProviderDisplayName;

                case ProviderType.Oracle:
                    return DataProviderOracleDataProviderDisplayName;

                case ProviderType.Sql:
                    return DataProviderSqlDataProviderDisplayName;

                // Enum values with no display name yield an empty string rather than an exception.
                default:
                    return string.Empty;
            }
        }

        public static ProviderType GetDataProviderTypeFromDisplayName(string displayName)
        {
            if (displayName == DataProviderSqlDataProviderDisplayName)
            {
                return ProviderType.Sql;
            }

            if (displayName == DataProviderOdbcDataProviderDisplayName)
            {
                return ProviderType.Odbc;
            }

            if (displayName == DataProviderOleDBDataProviderDisplayName)
            {
                return ProviderType.OleDB;
            }

            if (displayName == DataProviderOracleDataProviderDisplayName)
            {
                return ProviderType.Oracle;
            }

            // Any unrecognised name, including null, falls back to Odbc, so a bad display name
            // cannot be told apart from a real ODBC choice.
            return ProviderType.Odbc;
        }

        public static ProviderType[] GetDataProviderTypesFromDataSource(SourceType sourceType)
        {
            // The first entry in each array is the first provider offered for that source; for
            // example Oracle yields Oracle then OleDB.
            switch (sourceType)
            {
                case SourceType.Access:
                    return new[] { ProviderType.OleDB };
                case SourceType.Odbc:
                    return new[] { ProviderType.Odbc };
                case SourceType.SqlAzure:
                    return new[] { ProviderType.Sql, ProviderType.OleDB };
                case SourceType.Oracle:
                    return new[] { ProviderType.Oracle, ProviderType.OleDB };
                case SourceType.SqlFile:
                    return new[] { ProviderType.Sql };
                default:
                    // Sources with no case here yield an empty array, so the display-name list
                    // built from it is empty too.
                    return new ProviderType[0];
            }
        }

        public static string[] GetDataProvidersDisplayNamesFromDataSource(SourceType sourceType)
        {
            var list = new List<string>();
            var types = GetDataProviderTypesFromDataSource(sourceType);
            // Each provider type is turned into its display name through
            // GetDataProviderDisplayNameFromType.
            types.ForEach(t => list.Add(GetDataProviderDisplayNameFromType(t)));
            return list.ToArray();
        }

        public static string GetDataSourceDisplayNameFromType(SourceType sourceType)
        {
            switch (sourceType)
            {
                case SourceType.Access:
                    return DataSourceAccessDataSourceDisplayName;

                case SourceType.Odbc:
                    return DataSourceOdbcDataSourceDisplayName;

                case SourceType.Oracle:
                    return DataSourceOracleDataSourceDisplayName;

                // The SqlAzure type shares the plain SQL Server display name, and
                // GetDataSourceTypeFromDisplayName maps that name back to SqlAzure.
                case SourceType.SqlAzure:
                    return DataSourceSqlDataSourceDisplayName;

                case SourceType.SqlFile:
                    return DataSourceSqlFileDataSourceDisplayName;

                default:
                    return string.Empty;
            }
        }

        public static SourceType GetDataSourceTypeFromDisplayName(string displayName)
        {
            if (displayName == DataSourceSqlDataSourceDisplayName)
            {
                return SourceType.SqlAzure;
            }

            if (displayName == DataSourceAccessDataSourceDisplayName)
            {
                return SourceType.Access;
            }

            if (displayName == DataSourceSqlFileDataSourceDisplayName)
            {
                return SourceType.SqlFile;
            }

            if (displayName == DataSourceOdbcDataSourceDisplayName)
            {
                return SourceType.Odbc;
            }

            if (displayName == DataSourceOracleDataSourceDisplayName)
            {
                return SourceType.Oracle;
            }

            // Unrecognised names fall back to Odbc, matching the provider-name lookup.
            return SourceType.Odbc;
        }

        public static string GetParamValueFromConnectionString(string connectionString, IEnumerable<string> paramNames)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return string.Empty;
            }

            try
            {
                // Key matching in DbConnectionStringBuilder ignores case. The names are tried in
                // the caller's order and the first one present wins: with HostParamNames and "Data
                // Source=x;Server=y" the result is "y", because "Server" is tried first.
                var connectionStringBuilder = new ConnectionStringBuilder { ConnectionString = connectionString };
                foreach (var paramName in paramNames)
                {
                    object value;
                    if (connectionStringBuilder.TryGetValue(paramName, out value))
                    {
                        return value.ToString();
                    }
                }

                return string.Empty;
            }
            // ReSharper disable once CatchAllClause
            catch (Exception)
            {
                // A string the builder cannot parse gives an empty result, the same as a missing
                // parameter.
                return string.Empty;
            }
        }

        public static bool SupportConnectionString(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // Only three cases count as supported: integrated console connections, SQL Server
            // groups and connection-string credentials. Every other combination falls through to
            // false.
            switch (connection.ConnectionType)
            {
                case ConnectionType.IntegratedConsole:
                    return true;

                case ConnectionType.Group:
                    switch (connection.GroupDetails.GroupType)
                    {
                        case GroupConnectionType.SqlServer:
                            return true;
                    }
                    break;

                case ConnectionType.Credential:
                    switch (connection.Credentials.CredentialType)
                    {
                        case CredentialResolverConnectionType.ConnectionString:
                            return true;
                    }
                    break;
            }

            return false;
        }

        public static string UpdateConnectionStringToNewValue(string connectionString, string[] paramNames, string newValue, ProviderType providerType)
        {
            // Both inputs empty means there is nothing to keep or write, so the result is empty
            // without parsing anything.
            if (string.IsNullOrEmpty(connectionString) && string.IsNullOrEmpty(newValue))
            {
                return string.Empty;
            }

            // An alias that is already present is reused, so an existing "User ID" key is updated
            // in place instead of gaining a duplicate "Uid" key.
            var originalParamName = GetFirstOriginalParamNameFromConnectionString(connectionString, paramNames);
            if (string.IsNullOrEmpty(originalParamName))
            {
                // The fallback looks only at the first alias, which must be "Server", "Uid" or
                // "Pwd" to produce a name; paramNames needs at least one entry here. Example: an
                // empty string, HostParamNames and "srv" with an in-range provider give "DSN=srv".
                originalParamName = GetDefaultParamName(providerType, paramNames[0]);
            }

            if (string.IsNullOrEmpty(originalParamName))
            {
                // No alias is present and no default applies, so the result is empty and the
                // original string is not returned.
                return string.Empty;
            }

            return AddOrUpdateParamInConnectionString(connectionString, originalParamName, newValue);
        }

        private static string GetDefaultHostParamName(ProviderType providerType)
        {
            // The check compares the enum's underlying values. Providers whose value lies between
            // Odbc and Sql inclusive get "DSN"; any other value gets "Data Source".
            if (providerType >= ProviderType.Odbc && providerType <= ProviderType.Sql)
            {
                return HostParamNames[3];
            }

            return HostParamNames[2];
        }

        private static string GetDefaultParamName(ProviderType providerType, string paramName)
        {
            // Only the first entry of each alias list is recognised, so passing any other alias as
            // paramName yields an empty name.
            if (paramName == HostParamNames[0])
            {
                return GetDefaultHostParamName(providerType);
            }

            if (paramName == UserIdParamNames[0])
            {
                return GetDefaultUserIdParamName(providerType);
            }

            if (paramName == PasswordParamNames[0])
            {
                return GetDefaultPasswordParamName(providerType);
            }

            return string.Empty;
        }

        private static string GetDefaultPasswordParamName(ProviderType providerType)
        {
            // Providers between Odbc and Sql inclusive get "Password"; others get "Pwd".
            if (providerType >= ProviderType.Odbc && providerType <= ProviderType.Sql)
            {
                return PasswordParamNames[1];
            }

            return PasswordParamNames[0];
        }

        private static string GetDefaultUserIdParamName(ProviderType providerType)
        {
            switch (providerType)
            {
                // Oracle and Sql get "User ID"; every other provider gets "Uid".
                case ProviderType.Oracle:
                case ProviderType.Sql:
                    return UserIdParamNames[1];

                default:
                    return UserIdParamNames[0];
            }
        }

        private static string GetFirstOriginalParamNameFromConnectionString(string connectionString, IEnumerable<string> paramNames)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return string.Empty;
            }

            try
            {
                var connectionStringBuilder = new ConnectionStringBuilder { ConnectionString = connectionString };
                // Returns the alias exactly as the caller spelled it, not the casing found in the
                // string, because ContainsKey matches without regard to case.
                foreach (var paramName in paramNames)
                {
                    if (connectionStringBuilder.ContainsKey(paramName))
                    {
                        return paramName;
                    }
                }

                return string.Empty;
            }
            // ReSharper disable once CatchAllClause
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static string AddOrUpdateParamInConnectionString(string connectionString, string paramName, string newValue)
        {
            // A null string becomes empty so the builder parses it as a string with no keys, and
            // the parameter can then be added to it.
            if (string.IsNullOrEmpty(connectionString))
            {
                connectionString = string.Empty;
            }

            try
            {
                var connectionStringBuilder = new ConnectionStringBuilder { ConnectionString = connectionString };
                if (connectionStringBuilder.ContainsKey(paramName))
                {
                    // Removing first and then adding drops the old value; an empty newValue leaves
                    // the key removed. For example, "Uid=a;Pwd=b" with "Pwd" and "" leaves only
                    // Uid.
                    connectionStringBuilder.Remove(paramName);
                    if (!string.IsNullOrEmpty(newValue))
                    {
                        connectionStringBuilder.Add(paramName, newValue);
                    }
                    return connectionStringBuilder.ConnectionString;
                }

                if (!string.IsNullOrEmpty(newValue))
                {
                    // With an empty newValue and no existing key, the string is re-emitted
                    // unchanged in content.
                    connectionStringBuilder.Add(paramName, newValue);
                }
                return connectionStringBuilder.ConnectionString;
            }
            // ReSharper disable once CatchAllClause
            catch (Exception)
            {
                // An unparseable input string, or a value the builder rejects, yields an empty
                // string.
                return string.Empty;
            }
        }
    }
}
