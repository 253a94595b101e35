using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// To-do part of a data source: the to-dos attached to the entries.
    /// </summary>
    public class TodoSubDataSource : SubDataSource
    {
        /// <summary>All the to-dos ({0} = table prefix); filters are appended as a WHERE clause.</summary>
        protected const string sqlSelectAllTodo = "SELECT T.* FROM {0}Todo T";

        /// <summary>Deletes the to-dos of an entry ({0} = table prefix).</summary>
        protected const string sqlDeleteTodoByConnectionID = "DELETE FROM {0}Todo WHERE ConnectionID = @ConnectionID";

        /// <summary>Counts the to-dos with an ID ({0} = table prefix).</summary>
        protected const string sqlCheckTodoExists = "SELECT COUNT(*) FROM {0}Todo WHERE ID = @ID";

        public virtual List<TodoEntity> GetTodo(TodoFilter todoFilter)
        {
            return new List<TodoEntity>();
        }

        public virtual void SaveTodo(TodoEntity todo)
        {
        }

        public virtual bool TodoExists(Guid id)
        {
            return false;
        }

        public virtual void DeleteTodos(Connection connection, IDbTransaction transaction)
        {
        }
    }
}
