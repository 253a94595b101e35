using System;
using Daldevel.RemoteDesktopManager.Business.Results;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// State part of a data source: check-out / check-in of entries, edit locks and the running sessions marks.
    /// </summary>
    public class StateSubDataSource : SubDataSource
    {
        public virtual bool IsSupportedCheckInOverride
        {
            get { return false; }
        }

        public virtual bool IsSupportedMarkAsClosedRunnings
        {
            get { return false; }
        }

        public virtual ConnectionStateInformation[] GetAllConnectionStates()
        {
            return new ConnectionStateInformation[0];
        }

        public virtual ConnectionStateInformationDetail GetCheckOut(string connectionID, bool canRetry = true)
        {
            return null;
        }

        public virtual ConnectionStateInformationDetail GetLockEdit(string connectionID)
        {
            return null;
        }

        public virtual bool CheckOut(Connection connection, string comment, DateTime? expirationDate)
        {
            return false;
        }

        public virtual bool CheckIn(Guid connectionID)
        {
            return false;
        }

        public virtual bool LockEdit(Connection connection)
        {
            return false;
        }

        public virtual bool ReleaseLockEdit(Guid connectionID)
        {
            return false;
        }

        public virtual bool MarkAsClosed(Guid connectionID)
        {
            return false;
        }

        public virtual bool MarkAsClosedRunnings(Guid connectionID)
        {
            return false;
        }

        public virtual bool DeleteAllStatesFromConnection(Guid connectionID)
        {
            return false;
        }
    }
}
