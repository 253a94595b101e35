/*
 * Adds no members; everything it does is inherited from DatabaseTodoSubDataSource.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLite
{
    public class SQLiteTodoSubDataSource : DatabaseTodoSubDataSource
    {
    }
}
