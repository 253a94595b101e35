/*
 * Declares an empty subclass whose behavior all comes from DatabaseTodoSubDataSource.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLServer
{
    public class SQLServerTodoSubDataSource : DatabaseTodoSubDataSource
    {
    }
}
