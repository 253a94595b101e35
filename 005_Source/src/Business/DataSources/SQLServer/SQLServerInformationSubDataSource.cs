/*
 * Supplies the database and server names for information output, using the resolved values when
 * the parent is a SQLServerConnectionDataSource and the base properties otherwise.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLServer
{
    public class SQLServerInformationSubDataSource : InformationSubDataSource
    {
        protected override string Database
        {
            get { return Parent is SQLServerConnectionDataSource ? ((SQLServerConnectionDataSource) Parent).ResolvedDatabase :base.Database; }
        }

        protected override string Server
        {
            get { return Parent is SQLServerConnectionDataSource ? ((SQLServerConnectionDataSource)Parent).ResolvedServer : base.Server; }
        }
    }
}
