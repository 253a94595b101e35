/*
 * Reports SQL Server state tracking as supported, including marking closed runnings, and otherwise
 * keeps the database base behavior.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLServerStateSubDataSource : DatabaseStateSubDataSource
    {
        public override Boolean IsSupported => true;
        public override Boolean IsSupportedMarkAsClosedRunnings => true;

        public SQLServerStateSubDataSource()
            : base()
        {
        }
    }
}
