namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL {
    /// <summary>
    /// Provides MySQL-specific definitions for the managed State subdatasource.
    /// </summary>
    public class MySQLStateSubDataSource : DatabaseStateSubDataSource {
        public override bool IsSupported
        {
            get { return true; }
        }

        public override bool IsSupportedMarkAsClosedRunnings
        {
            get { return true; }
        }
    }
}
