using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads the status an entry is given (disabled, locked, warning, expired); an entry without status has the default one.
    /// </summary>
    public static class ConnectionStatusManager
    {
        private const string Disabled = "Disabled";
        private const string Expired = "Expired";
        private const string Locked = "Locked";
        private const string Warning = "Warning";

        public static string GetConnectionStatusDefaultMessage(string status)
        {
            if (Is(status, Disabled))
            {
                return "This entry is disabled.";
            }

            if (Is(status, Locked))
            {
                return "This entry is locked.";
            }

            if (Is(status, Expired))
            {
                return "This entry has expired.";
            }

            return Is(status, Warning) ? "Be careful when you use this entry." : string.Empty;
        }

        public static string GetConnectionStatusText(string status)
        {
            return string.IsNullOrEmpty(status) ? "Default" : status;
        }

        /// <summary>
        /// Whether the entry has no status of its own.
        /// </summary>
        public static bool IsDefault(Connection connection)
        {
            var status = connection?.Status;
            return string.IsNullOrEmpty(status) || Is(status, "None");
        }

        public static bool IsDisabled(Connection connection)
        {
            return Is(connection?.Status, Disabled);
        }

        /// <summary>
        /// Whether the entry has the expired status, or its expiration date is over.
        /// </summary>
        public static bool IsExpired(Connection connection)
        {
            return connection != null && (Is(connection.Status, Expired) || connection.MetaInformation?.IsExpired == true);
        }

        public static bool IsLocked(Connection connection)
        {
            return Is(connection?.Status, Locked);
        }

        /// <summary>
        /// Whether the entry is locked for the user: the user who locked it and the administrators may still use it.
        /// </summary>
        public static bool IsLocked(Connection connection, string userName, bool isAdministrator)
        {
            if (!IsLocked(connection) || isAdministrator)
            {
                return false;
            }

            return !string.Equals(connection.StatusLockedBy, userName, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsWarning(Connection connection)
        {
            return Is(connection?.Status, Warning);
        }

        private static bool Is(string status, string value)
        {
            return string.Equals(status, value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
