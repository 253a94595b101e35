/*
 * Carries out connection state operations (check-in, check-out, edit locks and marking sessions
 * closed) against an RDMS server by forwarding them to the parent data source's Client. Each
 * operation first runs a chain of guards: server support, the global AllowConnectionStates
 * setting, a usable connection ID and online status. If any guard fails, the method returns false
 * or null without contacting the server. The capability properties read version-gated settings or
 * server info from the parent. DeleteAllStatesFromConnection is built out of three of the other
 * operations.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMSStateSubDataSource : StateSubDataSource
    {
        /// <summary>
        /// Every operation in this class tests this flag first, so a server without the
        /// SupportLocks setting turns all of them into no-ops.
        /// </summary>
        public override bool IsSupported => DataSource.IsSupportedSinceVersion(DataSourceSettingsKeys.SupportLocks.DBKey, true);

        public override bool IsSupportedCheckInOverride => DataSource.IsSupportedSinceVersion(DataSourceSettingsKeys.SupportCheckinOverride.DBKey, true);

        /// <summary>
        /// Only MarkAsClosedRunnings checks this flag, in addition to IsSupported.
        /// </summary>
        public override bool IsSupportedMarkAsClosedRunnings => DataSource.ServerInfo.SupportsMarkAsClosedRunnings;

        /// <summary>
        /// Hides the base DataSource with a cast of Parent, which yields null when Parent is some
        /// other type. DeleteAllStatesFromConnection is the only method that tests for that null.
        /// </summary>
        protected new RDMSConnectionDataSource DataSource => Parent as RDMSConnectionDataSource;

        public override bool CheckIn(Guid connectionID)
        {
            if (!IsSupported)
            {
                return false;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return false;
            }

            if (connectionID == Guid.Empty)
            {
                return false;
            }

            if (OfflineManager.IsOffline)
            {
                return false;
            }

            // CheckIn is the only mutating operation here whose return value reflects the server's
            // answer. It returns true only when the call's Result equals SaveResult.Success.
            return DataSource.Client.CheckIn(connectionID).Result == SaveResult.Success;
        }

        public override bool CheckOut(Connection connection, string comment, DateTime? expirationDate)
        {
            if (!IsSupported)
            {
                return false;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return false;
            }

            if (connection.ID == Guid.Empty)
            {
                return false;
            }

            if (OfflineManager.IsOffline)
            {
                return false;
            }

            // The client call's outcome is not inspected, so true means only that the request was
            // issued after passing the guards.
            DataSource.Client.CheckOut(connection.ID, comment, expirationDate);

            return true;
        }

        public override bool DeleteAllStatesFromConnection(Guid connectionID)
        {
            if (!IsSupported)
            {
                return false;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return false;
            }

            // Here the offline test comes before the empty-ID test. The outcome is the same either
            // way, since both return false.
            if (OfflineManager.IsOffline)
            {
                return false;
            }

            if (connectionID == Guid.Empty)
            {
                return false;
            }

            if (DataSource != null)
            {
                // Each of these three calls re-runs its own guard chain, and their results are
                // discarded. On a server without MarkAsClosedRunnings support, that step returns
                // false quietly and this method still reports true.
                CheckIn(connectionID);
                ReleaseLockEdit(connectionID);
                MarkAsClosedRunnings(connectionID);
                return true;
            }

            return false;
        }

        /// <summary>
        /// When a guard fails, this returns null rather than an empty array. There is no ID to
        /// validate, so only three guards apply.
        /// </summary>
        public override ConnectionStateInformation[] GetAllConnectionStates()
        {
            if (!IsSupported)
            {
                return null;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return null;
            }

            if (OfflineManager.IsOffline)
            {
                return null;
            }

            return DataSource.Client.GetAllConnectionStates();
        }

        public override ConnectionStateInformationDetail GetCheckOut(string connectionID, bool canRetry = true)
        {
            if (!IsSupported)
            {
                return null;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return null;
            }

            if (string.IsNullOrEmpty(connectionID))
            {
                return null;
            }

            if (OfflineManager.IsOffline)
            {
                return null;
            }

            // Null or empty text becomes null, but any other text goes to Guid.Parse, which throws
            // FormatException if the text is not a valid GUID. For example, "abc" passes the
            // IsNullOrEmpty check and then throws.
            return DataSource.Client.GetCheckOut(Guid.Parse(connectionID));
        }

        public override ConnectionStateInformationDetail GetLockEdit(string connectionID)
        {
            if (!IsSupported)
            {
                return null;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return null;
            }

            if (string.IsNullOrEmpty(connectionID))
            {
                return null;
            }

            if (OfflineManager.IsOffline)
            {
                return null;
            }

            // As in GetCheckOut, only null or empty IDs are filtered, and malformed text makes
            // Guid.Parse throw.
            return DataSource.Client.GetLockEdit(Guid.Parse(connectionID));
        }

        public override bool LockEdit(Connection connection)
        {
            if (!IsSupported)
            {
                return false;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return false;
            }

            if (connection.ID == Guid.Empty)
            {
                return false;
            }

            if (OfflineManager.IsOffline)
            {
                return false;
            }

            // True means the lock request was sent; whether the server granted the lock is not
            // checked here.
            DataSource.Client.LockEdit(connection.ID);

            return true;
        }

        public override bool MarkAsClosed(Guid connectionID)
        {
            if (!IsSupported)
            {
                return false;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return false;
            }

            if (connectionID == Guid.Empty)
            {
                return false;
            }

            if (OfflineManager.IsOffline)
            {
                return false;
            }

            // As with LockEdit, the client's reply is ignored and true means the call was made.
            DataSource.Client.MarkAsClosed(connectionID);

            return true;
        }

        public override bool MarkAsClosedRunnings(Guid connectionID)
        {
            if (!IsSupported)
            {
                return false;
            }

            // This second capability check lets MarkAsClosedRunnings fail alone on servers whose
            // ServerInfo lacks support, while the other operations keep working.
            if (!IsSupportedMarkAsClosedRunnings)
            {
                return false;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return false;
            }

            if (connectionID == Guid.Empty)
            {
                return false;
            }

            if (OfflineManager.IsOffline)
            {
                return false;
            }

            DataSource.Client.MarkAsClosedRunnings(connectionID);

            return true;
        }

        public override bool ReleaseLockEdit(Guid connectionID)
        {
            if (!IsSupported)
            {
                return false;
            }

            if (!DataSourceManager.DataSourceSettings.AllowConnectionStates)
            {
                return false;
            }

            if (connectionID == Guid.Empty)
            {
                return false;
            }

            if (OfflineManager.IsOffline)
            {
                return false;
            }

            // The release is sent without first checking that a lock exists, and true is returned
            // once the guards pass.
            DataSource.Client.ReleaseLockEdit(connectionID);

            return true;
        }
    }
}
