/*
 * Decides whether an action on a connection may go ahead, and lets users set or edit the status of
 * selected connections. ProcessStatus first runs ProcessConnectionState, which checks privacy,
 * offline mode and check-out on the connection and on the connection returned as its inherited
 * credential entry, and may check either one out automatically. It then runs the time-based access
 * check and finally the status flags, showing a warning or an OK/Cancel prompt where needed.
 * StatusClick and StatusEdit ask the user for a message, write it to every editable non-meta
 * connection, save each one and refresh the view.
 */
using System;

using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionStatusUIManager
    {
        /// <summary>
        /// Returns true when the action may proceed and false after showing a warning. The checks
        /// run in a fixed order: credential-entry offline checks, then another user's check-out of
        /// the credential entry, then the connection's own offline checks, and only after these the
        /// check-out of the connection itself.
        /// </summary>
        public static bool ProcessConnectionState(Connection connection, bool automaticCheckOutPossible = true)
        {
            // A connection that the connection manager cannot find passes at once, with none of
            // the checks below.
            if (ConnectionManager.FindConnection(connection.ID, null) == null)
                return true;

            var inheritedCredentialConnection = CredentialTypeManager.GetInheritedCredentialConnection(connection) as Connection;

            // With no inherited credential entry, a private connection or one under a private
            // parent skips all check-out handling.
            if (inheritedCredentialConnection == null
                && (connection.IsPrivate || (connection.Parent != null && connection.Parent.IsPrivate)))
                return true;

            if (inheritedCredentialConnection != null
                && (inheritedCredentialConnection.IsPrivate || (inheritedCredentialConnection.Parent != null && inheritedCredentialConnection.Parent.IsPrivate)))
                return true;

            // The credential entry's offline rules are tested before the connection's own, so an
            // entry that is not allowed offline refuses the action even when the connection itself
            // is allowed offline.
            if ((inheritedCredentialConnection != null) && !ConnectionStateManager.IsAllowedOffline(inheritedCredentialConnection)
                && OfflineManager.IsOffline)
            {
                UIService.ShowWarningMessage(string.Format(Properties.MsgResources.CantDoTheSelectedActionOnASessionLinkedToTheCredentialEntryXWhileInOfflineMode, VariableManager.ReplaceVariables(inheritedCredentialConnection.Name, inheritedCredentialConnection)));
                return false;
            }

            if (inheritedCredentialConnection != null && ConnectionStateManager.IsCheckOutRequired(inheritedCredentialConnection) && OfflineManager.IsOffline)
            {
                UIService.ShowWarningMessage(string.Format(Properties.MsgResources.CantOpenASessionUsingTheCredentialEntryXInOfflineModeWhenACheckOutIsRequired, VariableManager.ReplaceVariables(inheritedCredentialConnection.Name, inheritedCredentialConnection)));
                return false;
            }

            ConnectionStateInformationDetail checkout = null;
            
            if (inheritedCredentialConnection != null)
            {
                // This check-out record is used again below: automatic check-out and the required
                // check-out test for the credential entry run only when no record was found here.
                checkout = ConnectionManager.DataSource.State.GetCheckOut(inheritedCredentialConnection.ID.ToString());

                if (ConnectionStateManager.IsCheckedOutByOtherUser(checkout))
                {
                    UIService.ShowWarningMessage(string.Format(Properties.MsgResources.TheCredentialEntryXIsCurrentlyCheckedOutByY, VariableManager.ReplaceVariables(inheritedCredentialConnection.Name, inheritedCredentialConnection), checkout.CreationLoggedUserName));
                    return false;
                }
            }

            if (ConnectionStateManager.IsAllowedOffline(connection) == false && OfflineManager.IsOffline)
            {
                UIService.ShowWarningMessage(string.Format(Properties.MsgResources.CantDoTheSelectedActionOnXWhileInOfflineMode, VariableManager.ReplaceVariables(connection.Name, connection)));
                return false;
            }

            if (ConnectionStateManager.IsCheckOutRequired(connection) && OfflineManager.IsOffline)
            {
                UIService.ShowWarningMessage(string.Format(Properties.MsgResources.CantOpenXInOfflineModeWhenACheckOutIsRequired, VariableManager.ReplaceVariables(connection.Name, connection)));
                return false;
            }

            // When check-out state is not supported, the method returns here, after the offline
            // checks above but before any lookup of the connection's own check-out.
            if (ConnectionStateManager.IsSupported == false)
                return true;

            // A child connection that has a parent is looked up by the parent's ID, so a check-out
            // on the parent covers or blocks its children.
            var checkoutDetail = ConnectionManager.DataSource.State.GetCheckOut(connection.IsChild && connection.Parent != null ? connection.Parent.ID.ToString() : connection.ID.ToString());
            if (ConnectionStateManager.IsCheckedOutByOtherUser(checkoutDetail))
            {
                switch (connection.ConnectionType)
                {
                    // Credential connections are not refused when another user has checked them
                    // out; control simply goes on to the steps below.
                    case ConnectionType.CredentialConnection:
                        break;
                    default:
                        UIService.ShowWarningMessage(string.Format(Properties.MsgResources.TheSessionXIsCurrentlyCheckedOutByY, VariableManager.ReplaceVariables(connection.Name, connection), checkoutDetail.CreationLoggedUserName));
                        return false;
                }
            }

            // Becomes true only when this call checks out a credential entry that was not checked
            // out before, so that check-out can be undone if the session is refused at the end.
            var mustCheckIn = false;

            if (inheritedCredentialConnection != null && checkout == null && ConnectionStateManager.IsAutomaticCheckOut(inheritedCredentialConnection) && automaticCheckOutPossible && OfflineManager.IsOffline == false)
            {
                if (!ConnectionStateManager.IsCheckedOut(inheritedCredentialConnection))
                    mustCheckIn = true;

                ActionService.CheckOut(inheritedCredentialConnection);
            }

            // After any automatic check-out attempt, a credential entry whose required check-out
            // is still not fulfilled refuses the action.
            if (inheritedCredentialConnection != null && checkout == null && ConnectionStateManager.IsRequiredCheckOutFulfilled(inheritedCredentialConnection) == false)
            {
                UIService.ShowWarningMessage(string.Format(Properties.MsgResources.TheCredentialEntryXRequiresACheckOut, VariableManager.ReplaceVariables(inheritedCredentialConnection.Name, connection)));
                return false;
            }

            // Any existing check-out record on the connection (or its parent) ends the checks with
            // true. Records held by other users were already refused above, except on credential
            // connections.
            if (checkoutDetail != null)
                return true;

            // Automatic check-out happens only online and only when the caller allows it. If it
            // fails, the required check-out test below still catches it.
            if (ConnectionStateManager.IsAutomaticCheckOut(connection) && automaticCheckOutPossible && OfflineManager.IsOffline == false)
                ActionService.CheckOut(connection);

            if (ConnectionStateManager.IsRequiredCheckOutFulfilled(connection))
                return true;

            UIService.ShowWarningMessage(string.Format(Properties.MsgResources.TheSessionXRequiresACheckOut, VariableManager.ReplaceVariables(connection.Name, connection)));

            // Checks the credential entry back in if it was checked out earlier in this same call.
            if (mustCheckIn)
                ActionService.CheckIn(inheritedCredentialConnection);

            return false;
        }

        /// <summary>
        /// Runs three gates in order: connection state, time-based access, then status. It stops
        /// with false at the first gate that fails. A null connection returns false without any
        /// message.
        /// </summary>
        public static bool ProcessStatus(Connection connection, bool automaticCheckOutPossible = true)
        {
            if (connection == null)
                return false;

            var askConfirm = ProcessConnectionState(connection, automaticCheckOutPossible);

            if (!askConfirm)
                return false;

            var timeBasedValidated = ValidateTimeBasedAccess(connection);

            if (!timeBasedValidated)
                return false;

            var disabled = ConnectionStatusManager.IsDisabled(connection);
            var locked = ConnectionStatusManager.IsLocked(connection,
                                                            SecurityManager.CurrentLoggedUserName,
                                                            SecurityManager.IsAdministrator);

            // Expired sessions pass here when the policy allows use after expiration and the
            // status is not the default one. The check below tests the data source setting instead
            // of the policy.
            if (disabled == false && locked == false && ConnectionStatusManager.IsWarning(connection) == false && ConnectionStatusManager.IsExpired(connection)
                && PolicyManager.Policy.EnableConnectionAfterExpiration && ConnectionStatusManager.IsDefault(connection) == false)
                return (true);

            // Passes silently when the connection is not disabled, locked or in warning state, is
            // either not expired or allowed after expiration, and either has no status message or
            // does not have the default status. So a default status that carries a message goes on
            // to the confirmation below.
            if (disabled == false && locked == false && ConnectionStatusManager.IsWarning(connection) == false
                && (ConnectionStatusManager.IsExpired(connection) == false || DataSourceManager.DataSourceSettings.EnableConnectionAfterExpiration) && (string.IsNullOrEmpty(connection.StatusMessage) || ConnectionStatusManager.IsDefault(connection) == false))
                return true;

            var msg = connection.StatusMessage;
            // With no custom message, the text is built from the status's display text.
            if (string.IsNullOrEmpty(msg))
                msg = string.Format(Properties.MsgResources.ThisSessionCantBeOpenedWithTheStatus, ConnectionStatusManager.GetConnectionStatusText(connection.Status));
            if (ConnectionStatusManager.IsLocked(connection))
                msg += "\n" + Properties.MsgResources.LockedBy + connection.StatusLockedBy;

            // A default status asks for confirmation, and a warning status returns true only for
            // OK. Any other status (disabled, locked, expired) shows a plain warning and refuses.
            if (ConnectionStatusManager.IsDefault(connection))
                return UIService.ShowOKCancelConfirmationMessage(msg);
            if (ConnectionStatusManager.IsWarning(connection))
                return UIService.ShowOKCancelWarningMessage(msg) == ActionResult.OK;

            UIService.ShowWarningMessage(msg, false);
            return false;
        }

        /// <summary>
        /// Does nothing when the list is empty, the first connection is not editable or no status
        /// is given. Meta connections and connections the user cannot edit are skipped without
        /// notice.
        /// </summary>
        public static void StatusClick(ConnectionStatusDescriptor connectionStatusDescriptor, Connection[] connections)
        {
            if (ArrayUtils.IsNullOrEmpty(connections) || !SecurityManager.EnableEdit(connections[0]))
                return;
            if (connectionStatusDescriptor == null)
                return;

            string newMessage = null;
            for (var counter = 0; counter < connections.Length; counter++)
            {
                var connection = connections[counter];

                if (connection.ConnectionType != ConnectionType.MetaConnection && SecurityManager.EnableEdit(connection))
                {
                    // The None status clears status, message and lock owner together.
                    if (connectionStatusDescriptor.ID == ConnectionStatus.None)
                    {
                        connection.Status = string.Empty;
                        connection.StatusMessage = string.Empty;
                        connection.StatusLockedBy = string.Empty;
                    }
                    else
                    {
                        // The message prompt appears once, for the first connection that reaches
                        // this branch, and its text is reused for all the others. Cancelling at
                        // that prompt returns before anything is saved and without a refresh.
                        if (newMessage == null)
                        {
                            var statusMessageResult = UIService.ShowConnectionStatusMessage(connection, ConnectionStatusManager.GetConnectionStatusDefaultMessage(connectionStatusDescriptor.ID));
                            if (statusMessageResult.Canceled)
                                return;
                            newMessage = statusMessageResult.Message;
                        }

                        connection.Status = connectionStatusDescriptor.ID;
                        connection.StatusMessage = newMessage;
                        // Only a status with the Locked behavior records the current user as lock
                        // owner. Other statuses leave StatusLockedBy as it was.
                        if (connectionStatusDescriptor.Behavior == ConnectionStatusBehavior.Locked)
                            connection.StatusLockedBy = SecurityManager.CurrentLoggedUserName;
                    }

                    ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);
                }
            }

            UIService.RefreshView();
        }

        /// <summary>
        /// Replaces the status message of each editable non-meta connection. The canceled flag
        /// turns true after the first accepted prompt. So when isGroupSelected is true the prompt
        /// appears once and its message is reused, and otherwise every connection is prompted.
        /// Cancelling a prompt stops the loop, keeps earlier saves and still refreshes the view.
        /// </summary>
        public static void StatusEdit(Connection[] connections, bool isGroupSelected)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
                return;

            var canceled = false;
            var newMessage = string.Empty;
            for (var counter = 0; counter < connections.Length; counter++)
            {
                var connection = connections[counter];
                if (connection.ConnectionType != ConnectionType.MetaConnection && SecurityManager.EnableEdit(connection))
                {
                    if (isGroupSelected == false || !canceled)
                    {
                        var statusMessageResult = UIService.ShowConnectionStatusMessage(connection, connection.StatusMessage);
                        if (statusMessageResult.Canceled)
                            break;
                        newMessage = statusMessageResult.Message;
                        canceled = true;
                    }

                    connection.StatusMessage = newMessage;
                    ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);
                }
            }

            UIService.RefreshView();
        }

        /// <summary>
        /// Walks the array backward from the given index and returns the first entry with
        /// time-based usage days set. The index is left pointing at that entry, or at -1 when none
        /// is found (then null is returned). Example: index 2, entry 2 has no days and entry 1 has
        /// days, so entry 1 is returned and the index ends at 1.
        /// </summary>
        private static Connection GetCurrentCredentialConnection(ref int startingCredentialConnectionIndex, Connection[] inheritedConnections)
        {
            while (startingCredentialConnectionIndex > -1)
            {
                var entry = inheritedConnections[startingCredentialConnectionIndex];

                if (entry is Connection connection &&
                    connection.Security.TimeBasedUsageDays != TimeBasedConnectionUsageDays.None)
                {
                    return connection;
                }

                startingCredentialConnectionIndex -= 1;
            }

            return null;
        }

        /// <summary>
        /// A null connection is refused without a message. When the data source does not support
        /// time-based access, or the user is an administrator, access is granted with no check.
        /// </summary>
        private static bool ValidateTimeBasedAccess(Connection connection)
        {
            if (connection == null)
                return false;

            if (!DataSourceManager.DataSource.SupportTimeBasedAccess ||
                SecurityManager.IsAdministrator)
            {
                return true;
            }

            // Offline, the device's UTC clock is used; online, the data source's current UTC time
            // is used.
            var isValid = TimeBasedConnectionUsageManager.HasAccess(
                           GetConnectionTimeBasedUsageSettings(connection),
                           DataSourceManager.DataSourceSettings.ToTimeBasedUsageSettings(),
                           (OfflineManager.IsOffline ? DateTime.UtcNow : DataSourceManager.DataSource.CurrentUtcTime),
                           OfflineManager.IsOffline);

            if (isValid == false)
                UIService.ShowErrorMessage(string.Format(Properties.MsgResources.XCannotBeOpenedAtThisTime, connection.Name));

            return isValid;
        }

        /// <summary>
        /// Uses the connection's own settings when it defines usage days. Otherwise it takes the
        /// settings of the last qualifying group in the inherited-groups array. If that group
        /// defines no hours, the hours and start and end times come from the next qualifying group
        /// earlier in the array.
        /// </summary>
        private static TimeBasedUsageSettings GetConnectionTimeBasedUsageSettings(Connection connection)
        {
            if (connection.Security.TimeBasedUsageDays != TimeBasedConnectionUsageDays.None)
            {
                return connection.Security.ToTimeBasedUsageSettings();
            }

            var inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(connection);

            var connectionTimeBasedUsageSettings = new TimeBasedUsageSettings();
            var tempConnection = inheritedGroups.Length - 1;
            var currentGroupNumber = GetCurrentCredentialConnection(ref tempConnection, inheritedGroups);

            if (currentGroupNumber != null)
            {
                connectionTimeBasedUsageSettings = currentGroupNumber.Security.ToTimeBasedUsageSettings();
                // Steps past the group just found, so the second search starts before it rather
                // than finding it again.
                tempConnection -= 1;
            }

            // This also covers the case where no group was found: the settings are the defaults,
            // the index is already -1, and the second search returns null at once, so the defaults
            // are returned.
            if (connectionTimeBasedUsageSettings.TimeBasedUsageHours == TimeBasedConnectionUsageHours.None)
            {
                var previousToGroupNumber = GetCurrentCredentialConnection(ref tempConnection, inheritedGroups);

                if (previousToGroupNumber != null)
                {
                    var previousToSettings = previousToGroupNumber.Security.ToTimeBasedUsageSettings();

                    connectionTimeBasedUsageSettings.TimeBasedUsageHours = previousToSettings.TimeBasedUsageHours;
                    connectionTimeBasedUsageSettings.TimeBasedUsageStartTime = previousToSettings.TimeBasedUsageStartTime;
                    connectionTimeBasedUsageSettings.TimeBasedUsageEndTime = previousToSettings.TimeBasedUsageEndTime;
                }
            }

            return connectionTimeBasedUsageSettings;
        }
    }
}
