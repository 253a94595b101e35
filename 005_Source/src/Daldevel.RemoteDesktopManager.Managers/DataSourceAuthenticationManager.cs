using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Ends the authenticated session of a data source.
    /// </summary>
    public static class DataSourceAuthenticationManager
    {
        /// <summary>
        /// The data source is no longer logged; the user and the security read for it are forgotten when it is the
        /// current data source.
        /// </summary>
        public static void Logoff(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            dataSource.IsLogged = false;
            if (dataSource == DataSourceManager.DataSource)
            {
                SecurityManager.LoadSecurity(null);
            }
        }
    }
}
