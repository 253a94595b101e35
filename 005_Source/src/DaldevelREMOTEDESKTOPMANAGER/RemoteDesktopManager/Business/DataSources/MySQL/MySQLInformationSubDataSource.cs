/*
 * Supplies the database and server values, and their display labels, for an information view,
 * reading them from a MySQL connection parent and falling back to the base values for any other
 * parent.
 */
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL {
    /// <summary>
    /// Provides MySQL-specific definitions for the managed Information subdatasource.
    /// </summary>
    public class MySQLInformationSubDataSource : InformationSubDataSource {
        protected override string Database
        {
            get
            {
                // A null parent or one of any other type fails the type test, so the base class
                // value is used.
                return this.Parent is MySQLConnectionDataSource
                    ? ((MySQLConnectionDataSource)this.Parent).Database
                    : base.Database;
            }
        }

        protected override string DatabaseLabel
        {
            get { return UIResources.lblSchema; }
        }

        protected override string Server
        {
            get
            {
                // The server value comes from the parent's Host, with the same fallback as
                // Database.
                return this.Parent is MySQLConnectionDataSource
                    ? ((MySQLConnectionDataSource)this.Parent).Host
                    : base.Server;
            }
        }

        protected override string ServerLabel
        {
            get { return UIResources.lblHost; }
        }
    }
}
