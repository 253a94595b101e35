/*
 * Supplies to-do items for an RDMS connection data source by forwarding work to the parent's
 * client. GetTodo copies the generic filter into an RDMS filter and returns the client's results
 * as a list. SaveTodo stamps the current user on the item before sending it and reports a failed
 * save through the UI. Support depends on the parent having a server version.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMSTodoSubDataSource : TodoSubDataSource
    {
        /// <summary>
        /// DataSource is an "as" cast, so this throws if Parent is not an RDMSConnectionDataSource.
        /// </summary>
        public override bool IsSupported => !string.IsNullOrEmpty(this.DataSource.ServerVersion);

        protected RDMSConnectionDataSource DataSource => this.Parent as RDMSConnectionDataSource;

        public override List<TodoEntity> GetTodo(TodoFilter todoFilter)
        {
            if (todoFilter == null) return null;

            var filter = new RDMSTodoFilter
            {
                TodoID = todoFilter.TodoID,
                UserInfoIDs = todoFilter.UserInfoID,
                CreationStartDateTime = todoFilter.CreationStartDateTime,
                CreationEndDateTime = todoFilter.CreationEndDateTime,
                DueStartDateTime = todoFilter.DueStartDateTime,
                DueEndDateTime = todoFilter.DueEndDateTime,
                Status = ArrayUtils.IsNullOrEmpty(todoFilter.Status) ? null : todoFilter.Status.Cast<int>().ToArray(),
                Active = todoFilter.Active,
                ConnectionID = todoFilter.ConnectionID,
            };

            var todoEntities = DataSource.Client.GetTodoData(filter);

            // A null client result is returned as null, not as an empty list.
            return todoEntities?.ToList();
        }

        public override void DeleteTodos(Connection connection, IDbTransaction transaction)
        {
        }

        public override void SaveTodo(TodoEntity todo)
        {
            if (todo == null) return;

            // Any owner the caller set is overwritten with the signed-in user's ID.
            todo.UserInfoID = SecurityManager.UserInfoID;

            var result = DataSource.Client.SaveTodo(todo);
            // A failed save is only shown to the user; nothing is thrown or returned, so callers
            // cannot detect it.
            if (result.Result != SaveResult.Success)
            {
                UIService.ShowErrorMessage(MsgResources.UnableToSaveToDo, result);
            }
        }
    }
}
