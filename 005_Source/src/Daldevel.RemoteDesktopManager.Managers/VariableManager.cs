using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Resolves the variables written in the entries and settings: the connection variables ($HOST$, $USERNAME$...),
    /// the parent variables ($PARENT_HOST$...), the global variables ($MACHINE_NAME$, $DATE$...)
    /// and the environment variables (%NAME%).
    /// </summary>
    public static class VariableManager
    {
        private const int MaxDepth = 3;

        private const string DomainVariable = "$DOMAIN$";
        private const string NameVariable = "$NAME$";
        private const string PasswordVariable = "$PASSWORD$";
        private const string PortVariable = "$PORT$";
        private const string UserNameVariable = "$USERNAME$";
        private const string ImportComputerVariable = "$COMPUTER_NAME$";

        private static readonly Regex VariableRegex = new Regex(@"\$[A-Z0-9_]+\$", RegexOptions.Compiled);

        #region Variable names

        public static string HostVariable => "$HOST$";

        public static string HostWithoutDomainVariable => "$HOST_WITHOUT_DOMAIN$";

        public static string HostParentVariable => "$PARENT_HOST$";

        public static string RemoteManagementServerHostVariable => "$REMOTE_MANAGEMENT_SERVER_HOST$";

        /// <summary>
        /// The environment variables of the process.
        /// </summary>
        public static EnvironmentVariableDefinition[] EnvironmentVariables
        {
            get
            {
                return Environment.GetEnvironmentVariables()
                    .Cast<DictionaryEntry>()
                    .OrderBy(e => (string)e.Key, StringComparer.OrdinalIgnoreCase)
                    .Select(e => new EnvironmentVariableDefinition { Name = "%" + e.Key + "%", Value = (string)e.Value })
                    .ToArray();
            }
        }

        /// <summary>
        /// The variables an entry can use, with their description.
        /// </summary>
        public static VariableDefinition[] Variables
        {
            get
            {
                return GetConnectionVariableDescriptions()
                    .Concat(GetParentVariables())
                    .Concat(GetGlobalVariableDescriptions())
                    .Select(v => new VariableDefinition { Name = v.Key, Description = v.Value })
                    .ToArray();
            }
        }

        #endregion

        #region Apply to connections

        /// <summary>
        /// Returns a copy of the connection with its variables resolved.
        /// </summary>
        /// <param name="applyMacro">Also resolves the typing macro run after the connection.</param>
        /// <param name="creds">Also resolves the credentials (user name, domain, password).</param>
        /// <param name="connection">The connection.</param>
        /// <param name="applyGlobaux">Also resolves the global and environment variables.</param>
        public static Connection ApplyVariables(bool applyMacro, bool creds, Connection connection, bool applyGlobaux)
        {
            if (connection == null)
            {
                return null;
            }

            var result = connection.Clone(true, false);
            Func<string, string> replace = value => Replace(value, connection, false, false, applyGlobaux, creds, 0);

            result.Host = replace(connection.Host);
            result.Name = replace(connection.Name);
            result.Description = replace(connection.Description);

            if (creds)
            {
                result.HostUserName = replace(connection.HostUserName);
                result.HostDomain = replace(connection.HostDomain);
            }

            if (applyMacro && connection.Events != null && result.Events != null)
            {
                result.Events.AfterConnectionTypingMacro = replace(connection.Events.AfterConnectionTypingMacro);
            }

            return result;
        }

        /// <summary>
        /// Returns a copy of the connection with its variables resolved; <paramref name="level"/> is the depth of the connection in its tree.
        /// </summary>
        public static Connection ApplyVariables(bool applyMacro, bool creds, Connection connection, int level)
        {
            return ApplyVariables(applyMacro, creds, connection, true);
        }

        /// <summary>
        /// Resolves, in the connection itself, the host that refers to other fields of the same connection.
        /// </summary>
        public static void ApplyInternalVariable(Connection connection)
        {
            if (connection == null || string.IsNullOrEmpty(connection.Host) || connection.Host.IndexOf('$') < 0)
            {
                return;
            }

            var values = GetConnectionValues(connection, false);
            values.Remove(HostVariable);
            values.Remove(HostWithoutDomainVariable);
            connection.Host = ReplaceAll(connection.Host, values, false);
        }

        #endregion

        #region Expand

        /// <summary>
        /// Expands the environment variables (%NAME%).
        /// </summary>
        public static string ExpandEnvironmentVariables(string value)
        {
            return string.IsNullOrEmpty(value) ? value : Environment.ExpandEnvironmentVariables(value);
        }

        /// <summary>
        /// Expands the global and the environment variables.
        /// </summary>
        public static string ExpandVariables(string value)
        {
            return ExpandEnvironmentVariables(FormatGlobal(value));
        }

        /// <summary>
        /// Resolves the variables of a host typed for a connection (alternate host, quick connect).
        /// </summary>
        public static string FormatAddhoc(string value, bool isUri, Connection connection, bool applyGlobaux = true)
        {
            return Replace(value, connection, isUri, true, applyGlobaux, false, 0);
        }

        public static string FormatAddhoc(string value, bool isUri, Connection connection, int level)
        {
            return Replace(value, connection, isUri, true, true, false, level);
        }

        /// <summary>
        /// Resolves the global variables ($MACHINE_NAME$, $DATE$...).
        /// </summary>
        public static string FormatGlobal(string value)
        {
            if (string.IsNullOrEmpty(value) || value.IndexOf('$') < 0)
            {
                return value;
            }

            return ReplaceAll(value, GetDefaultVariables(), false);
        }

        /// <summary>
        /// Resolves the variables of an URL, escaping the values.
        /// </summary>
        public static string FormatUri(string value, Connection connection)
        {
            return Replace(value, connection, true, false, true, false, 0);
        }

        /// <summary>
        /// The global variables and their current value.
        /// </summary>
        public static Dictionary<string, string> GetDefaultVariables()
        {
            var now = DateTime.Now;
            return new Dictionary<string, string>
            {
                { "$MACHINE_NAME$", Environment.MachineName },
                { "$WINDOWS_USERNAME$", Environment.UserName },
                { "$WINDOWS_DOMAIN$", Environment.UserDomainName },
                { "$LOGGED_USERNAME$", SecurityManager.CurrentLoggedUserName },
                { "$DATA_SOURCE_NAME$", DataSourceManager.DataSource?.Name },
                { "$DATE$", now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) },
                { "$TIME$", now.ToString("HH:mm:ss", CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// Returns the host name without its domain ("server.domain.com" gives "server"); IP addresses are kept.
        /// </summary>
        public static string GetHostWithoutDomain(string host)
        {
            if (string.IsNullOrEmpty(host) || IPAddress.TryParse(host, out _))
            {
                return host;
            }

            var index = host.IndexOf('.');
            return index > 0 ? host.Substring(0, index) : host;
        }

        /// <summary>
        /// The parent variables and their description.
        /// </summary>
        public static Dictionary<string, string> GetParentVariables()
        {
            return new Dictionary<string, string>
            {
                { HostParentVariable, "Host of the parent entry" },
                { "$PARENT_NAME$", "Name of the parent entry" },
                { "$PARENT_USERNAME$", "User name of the parent entry" },
                { "$PARENT_DOMAIN$", "Domain of the parent entry" }
            };
        }

        /// <summary>
        /// Returns whether the text uses the variables of an import.
        /// </summary>
        public static bool HasImportVariables(string value)
        {
            return !string.IsNullOrEmpty(value) && value.IndexOf(ImportComputerVariable, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Resolves the variables of an import with the imported computer.
        /// </summary>
        public static string ReplaceImportVariables(string value, string computer)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return ReplaceAll(value, new Dictionary<string, string> { { ImportComputerVariable, computer } }, false);
        }

        /// <summary>
        /// Resolves the parent variables with the parent of the connection.
        /// </summary>
        public static string ReplaceParentVariables(string value, Connection connection, bool isAddhoc)
        {
            if (string.IsNullOrEmpty(value) || connection == null || value.IndexOf("$PARENT_", StringComparison.Ordinal) < 0)
            {
                return value;
            }

            return ReplaceAll(value, GetParentValues(connection), false);
        }

        /// <summary>
        /// Resolves the connection, parent, global and environment variables.
        /// </summary>
        /// <param name="value">The text.</param>
        /// <param name="connection">The connection the variables refer to.</param>
        /// <param name="isUri">Escapes the values for an URL.</param>
        /// <param name="isAddhoc">The text is typed by the user: the password is not resolved.</param>
        public static string ReplaceVariables(string value, Connection connection, bool isUri = false, bool isAddhoc = false)
        {
            return Replace(value, connection, isUri, isAddhoc, true, !isAddhoc, 0);
        }

        /// <summary>
        /// Resolves the variables; <paramref name="level"/> is the depth reached by a value holding variables itself.
        /// </summary>
        public static string ReplaceVariables(string value, Connection connection, int level, bool isAddhoc)
        {
            return Replace(value, connection, false, isAddhoc, true, !isAddhoc, level);
        }

        public static string ReplaceVariables(string value, bool isUri, bool isAddhoc, Connection connection)
        {
            return ReplaceVariables(value, connection, isUri, isAddhoc);
        }

        #endregion

        #region Private

        private static string Replace(string value, Connection connection, bool isUri, bool isAddhoc, bool applyGlobaux, bool includePassword, int level)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var result = value;
            if (connection != null && result.IndexOf('$') >= 0)
            {
                var values = GetConnectionValues(connection, includePassword && connection.AllowPasswordVariable);
                foreach (var parentValue in GetParentValues(connection))
                {
                    values[parentValue.Key] = parentValue.Value;
                }

                result = ReplaceAll(result, values, isUri);
            }

            if (applyGlobaux)
            {
                result = FormatGlobal(result);
                result = ExpandEnvironmentVariables(result);
            }

            // A value can hold variables itself.
            if (result != value && level < MaxDepth && VariableRegex.IsMatch(result))
            {
                return Replace(result, connection, isUri, isAddhoc, applyGlobaux, includePassword, level + 1);
            }

            return result;
        }

        private static Dictionary<string, string> GetConnectionValues(Connection connection, bool includePassword)
        {
            var values = new Dictionary<string, string>
            {
                { HostVariable, connection.Host },
                { HostWithoutDomainVariable, GetHostWithoutDomain(connection.Host) },
                { NameVariable, connection.Name },
                { UserNameVariable, connection.HostUserName },
                { DomainVariable, connection.HostDomain },
                { PortVariable, connection.HostPort > 0 ? connection.HostPort.ToString(CultureInfo.InvariantCulture) : string.Empty },
                { RemoteManagementServerHostVariable, GetRemoteManagementServerHost(connection) }
            };

            if (includePassword)
            {
                values[PasswordVariable] = connection.HostPassword;
            }

            return values;
        }

        private static Dictionary<string, string> GetParentValues(Connection connection)
        {
            var parent = connection.Parent;
            return new Dictionary<string, string>
            {
                { HostParentVariable, parent?.Host },
                { "$PARENT_NAME$", parent?.Name },
                { "$PARENT_USERNAME$", parent?.HostUserName },
                { "$PARENT_DOMAIN$", parent?.HostDomain }
            };
        }

        private static Dictionary<string, string> GetConnectionVariableDescriptions()
        {
            return new Dictionary<string, string>
            {
                { HostVariable, "Host of the entry" },
                { HostWithoutDomainVariable, "Host of the entry without its domain" },
                { NameVariable, "Name of the entry" },
                { UserNameVariable, "User name of the entry" },
                { DomainVariable, "Domain of the entry" },
                { PortVariable, "Port of the entry" },
                { PasswordVariable, "Password of the entry, when the entry allows it" },
                { RemoteManagementServerHostVariable, "Host of the remote management server of the entry" }
            };
        }

        private static Dictionary<string, string> GetGlobalVariableDescriptions()
        {
            return new Dictionary<string, string>
            {
                { "$MACHINE_NAME$", "Name of this computer" },
                { "$WINDOWS_USERNAME$", "User name of the session" },
                { "$WINDOWS_DOMAIN$", "Domain of the session" },
                { "$LOGGED_USERNAME$", "User logged in the data source" },
                { "$DATA_SOURCE_NAME$", "Name of the current data source" },
                { "$DATE$", "Current date (yyyy-MM-dd)" },
                { "$TIME$", "Current time (HH:mm:ss)" }
            };
        }

        private static string GetRemoteManagementServerHost(Connection connection)
        {
            var url = connection.MetaInformation?.ServerRemoteManagementUrl;
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.Host : string.Empty;
        }

        private static string ReplaceAll(string value, IDictionary<string, string> values, bool isUri)
        {
            return VariableRegex.Replace(value, match =>
            {
                if (!values.TryGetValue(match.Value, out var replacement))
                {
                    return match.Value;
                }

                replacement = replacement ?? string.Empty;
                return isUri ? Uri.EscapeDataString(replacement) : replacement;
            });
        }

        #endregion
    }
}
