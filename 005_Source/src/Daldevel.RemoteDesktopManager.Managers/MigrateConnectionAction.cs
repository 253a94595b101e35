using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// One step of the migration of the entries to a newer data version. The base step changes nothing; a step
    /// migrates each entry with <see cref="Migrate(Connection)"/> and saves those it changed.
    /// </summary>
    public class MigrateConnectionAction
    {
        /// <summary>Migrates the entry; true when it changed.</summary>
        public virtual bool Migrate(Connection connection)
        {
            return false;
        }

        /// <summary>Migrates the entries and saves those that changed in the current data source; true when one changed.</summary>
        public virtual bool Migrate(Connection[] connections)
        {
            if (connections == null)
                return false;

            bool migrated = false;
            foreach (Connection connection in connections)
            {
                if (connection == null || !Migrate(connection))
                    continue;

                migrated = true;
                var dataSource = DataSourceManager.DataSource;
                if (dataSource != null)
                    dataSource.SaveConnection(connection);
            }

            return migrated;
        }
    }
}
