using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Results;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Answers the check out questions of the entries: whether a check out is required or automatic (the entry
    /// keeps the mode of its folder when it has none), who holds it, and whether the entry may be used offline.
    /// </summary>
    public static class ConnectionStateManager
    {
        private static ConnectionStateInformation[] _connectionStateInformations;

        /// <summary>
        /// Whether the current data source keeps the check outs (not while offline).
        /// </summary>
        public static bool IsSupported => DataSourceManager.DataSource?.State?.IsSupported == true && !OfflineManager.IsOffline;

        /// <summary>
        /// The states (check outs, locks) of the entries of the current data source, read by <see cref="RefreshConnectionStates"/>.
        /// </summary>
        public static ConnectionStateInformation[] ConnectionStateInformations
        {
            get
            {
                if (_connectionStateInformations == null)
                {
                    RefreshConnectionStates();
                }

                return _connectionStateInformations;
            }
        }

        /// <summary>
        /// Whether the entry may be used offline: an entry keeps the setting of its folder when it has none.
        /// </summary>
        public static bool IsAllowedOffline(Connection connection)
        {
            for (var current = connection; current != null; current = current.Parent)
            {
                var allowOffline = current.Security?.AllowOffline ?? AllowOffline.Default;
                if (allowOffline != AllowOffline.Default)
                {
                    return allowOffline != AllowOffline.Disabled;
                }
            }

            return true;
        }

        public static bool IsAutomaticCheckOut(Connection connection)
        {
            return GetCheckOutMode(connection) == CheckOutMode.Automatic;
        }

        /// <summary>
        /// Whether the current user holds the check out of the entry.
        /// </summary>
        public static bool IsCheckedOut(Connection connection)
        {
            if (connection == null || !IsSupported)
            {
                return false;
            }

            var checkOut = DataSourceManager.DataSource.State.GetCheckOut(connection.ID.ToString());
            return checkOut != null && !IsCheckedOutByOtherUser(checkOut);
        }

        public static bool IsCheckedOutByOtherUser(ConnectionStateInformationDetail checkOut)
        {
            return checkOut != null && !string.Equals(checkOut.CreationLoggedUserName, SecurityManager.CurrentLoggedUserName, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsCheckOutRequired(Connection connection)
        {
            var mode = GetCheckOutMode(connection);
            return mode == CheckOutMode.Required || mode == CheckOutMode.Automatic;
        }

        public static bool IsRequiredCheckOutFulfilled(Connection connection)
        {
            return !IsCheckOutRequired(connection) || IsCheckedOut(connection);
        }

        /// <summary>
        /// Whether the entry runs on another machine.
        /// </summary>
        public static bool IsRunningElsewhere(Connection connection)
        {
            var informations = ConnectionStateInformations;
            return connection != null && informations != null && informations.Any(i => i.ConnectionID == connection.ID
                && !string.IsNullOrEmpty(i.MachineName) && !string.Equals(i.MachineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Reads again the states of the entries from the data source.
        /// </summary>
        public static void RefreshConnectionStates()
        {
            try
            {
                _connectionStateInformations = IsSupported ? DataSourceManager.DataSource.State.GetAllConnectionStates() : new ConnectionStateInformation[0];
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                _connectionStateInformations = new ConnectionStateInformation[0];
            }
        }

        private static CheckOutMode GetCheckOutMode(Connection connection)
        {
            for (var current = connection; current != null; current = current.Parent)
            {
                var mode = current.Security?.CheckOutMode ?? CheckOutMode.Default;
                if (mode != CheckOutMode.Default)
                {
                    return mode;
                }
            }

            return CheckOutMode.Default;
        }
    }
}
