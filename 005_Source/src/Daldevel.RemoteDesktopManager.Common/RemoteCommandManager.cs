using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Common
{
    /// <summary>
    /// Remote commands (remote tools) of the entries.
    /// </summary>
    public static class RemoteCommandManager
    {
        /// <summary>
        /// Whether a command on the host of the entry goes through the data source (its server runs it) rather than
        /// from this device.
        /// </summary>
        /// <param name="connection">The entry.</param>
        /// <param name="dataSource">The data source of the entry; the current one when null.</param>
        public static bool CommandWillBeExecutedRemotely(Connection connection, BaseConnectionDataSource dataSource)
        {
            if (connection == null)
            {
                return false;
            }

            dataSource = dataSource ?? DataSourceManager.DataSource;
            return dataSource != null
                && dataSource.SupportRemoteCommandsThroughDataSource
                && OptionManager.Options.RemoteToolsMode != RemoteCommandMode.Disabled;
        }
    }
}
