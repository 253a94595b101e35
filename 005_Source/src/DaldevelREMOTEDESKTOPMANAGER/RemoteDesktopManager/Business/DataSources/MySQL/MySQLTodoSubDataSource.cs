namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL {
    /// <summary>
    /// Provides MySQL-specific definitions for the managed Todo subdatasource.
    /// </summary>
    public class MySQLTodoSubDataSource : DatabaseTodoSubDataSource {
    }
}
