using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract class DatabaseTodoSubDataSource : TodoSubDataSource
    {
        public override bool IsSupported => true;

        /// <summary>
        /// Every member below works through this property. Because of the as cast it is null when
        /// Parent has any other type, and the first member access on it then throws
        /// NullReferenceException.
        /// </summary>
        protected DatabaseConnectionDataSource DataSource => Parent as DatabaseConnectionDataSource;

        /// <summary>
        /// Deletes every to-do tied to the given connection's ID on the caller's transaction, so
        /// the delete commits or rolls back together with the caller's other work.
        /// </summary>
        public override void DeleteTodos(Connection connection, IDbTransaction transaction)
        {
            IDbDataParameter[] parameters =
                new IDbDataParameter[] {
                DataSource.CreateParameter("@ConnectionID", DataSource.GetGuidValue(connection.ID))
            };

            DataSource.ExecuteNonQuery(String.Format(sqlDeleteTodoByConnectionID, DataSource.SQLTablePrefix), transaction, parameters);
        }

        public override List<TodoEntity> GetTodo(TodoFilter todoFilter)
        {
            // A null filter returns null rather than an empty list, and so does a null table from
            // GetData below, so callers must handle null.
            if (todoFilter == null)
            {
                return null;
            }

            String tmpSqlSelectAllTodo = String.Format(sqlSelectAllTodo, DataSource.SQLTablePrefix);

            // These two lists grow in step: every clause added below brings at least one
            // parameter, so a non-empty parameter list means there is at least one clause to join
            // after WHERE.
            List<IDbDataParameter> filterParameters = new List<IDbDataParameter>();
            List<string> whereClause = new List<string>();

            if (todoFilter.TodoID.HasValue)
            {
                filterParameters.Add(DataSource.CreateParameter("@ID", DataSource.GetGuidValue(todoFilter.TodoID)));
                whereClause.Add("T.[ID] = @ID");
            }

            if (todoFilter.ConnectionID.HasValue)
            {
                filterParameters.Add(DataSource.CreateParameter("@ConnectionID", DataSource.GetGuidValue(todoFilter.ConnectionID)));
                whereClause.Add("T.[ConnectionID] = @ConnectionID");
            }

            // One parameter is added per ID, named @UserInfoID0, @UserInfoID1 and so on in array
            // order, because the lambda captures and increments i. A single ID uses the named
            // equality. Several IDs use an IN list of "?" placeholders, one per parameter added in
            // this loop. For example, three IDs give "T.[UserInfoID] IN( ?,?,?)" with @UserInfoID0
            // to @UserInfoID2 added in that order.
            if (!ArrayUtils.IsNullOrEmpty(todoFilter.UserInfoID))
            {
                int i = 0;
                string filterClausePart = null;

                todoFilter.UserInfoID.ForEach(TodoUserInfoID =>
                 {
                     filterParameters.Add(DataSource.CreateParameter("@UserInfoID" + i, DataSource.GetGuidValue(TodoUserInfoID)));
                     i++;
                     filterClausePart = filterClausePart == null ? "?" : filterClausePart + ",?";
                 });

                if (todoFilter.UserInfoID.Length == 1)
                {
                    whereClause.Add("T.[UserInfoID] = @UserInfoID0");
                }
                else
                {
                    whereClause.Add("T.[UserInfoID] IN( " + filterClausePart + ")");
                }
            }

            // Uses the same scheme as the user filter. For example, statuses {a, b} add @Status0
            // and @Status1 and produce "T.[Status] IN( ?,?)", while a single status produces
            // "T.[Status] = @Status0".
            if (!ArrayUtils.IsNullOrEmpty(todoFilter.Status))
            {
                int i = 0;
                string filterClausePart = null;
                todoFilter.Status.ForEach(TodoStatusID =>
                 {
                     filterParameters.Add(DataSource.CreateParameter("@Status" + i, TodoStatusID));
                     i++;
                     filterClausePart = filterClausePart == null ? "?" : filterClausePart + ",?";
                 });

                if (todoFilter.Status.Length == 1)
                {
                    whereClause.Add("T.[Status] = @Status0");
                }
                else
                {
                    whereClause.Add("T.[Status] IN( " + filterClausePart + ")");
                }
            }

            // The due range applies only when both ends are set, and a lone start or end is
            // ignored. Both ends are inclusive, so a start and end on the same instant match only
            // entries due at exactly that instant.
            if (todoFilter.DueStartDateTime.HasValue && todoFilter.DueEndDateTime.HasValue)
            {
                filterParameters.Add(DataSource.CreateParameter("@StartDueDate", todoFilter.DueStartDateTime));
                filterParameters.Add(DataSource.CreateParameter("@EndDueDate", todoFilter.DueEndDateTime));
                whereClause.Add("T.[DueDate] >= @StartDueDate AND T.[DueDate] <= @EndDueDate");
            }

            // Follows the same rule as the due range: the creation range needs both bounds and
            // includes both of them.
            if (todoFilter.CreationStartDateTime.HasValue && todoFilter.CreationEndDateTime.HasValue)
            {
                filterParameters.Add(DataSource.CreateParameter("@StartCreationDate", todoFilter.CreationStartDateTime));
                filterParameters.Add(DataSource.CreateParameter("@EndCreationDate", todoFilter.CreationEndDateTime));
                whereClause.Add("T.[CreationDate] >= @StartCreationDate AND T.[CreationDate] <= @EndCreationDate");
            }

            StringBuilder todoQuery = new StringBuilder(tmpSqlSelectAllTodo);

            if (filterParameters.Count > 0)
            {
                todoQuery.AppendLine(" WHERE");
            }

            // Clauses are joined by " AND" at line ends, and the last one is closed with a bare
            // newline. For example, a connection filter plus two statuses gives "WHERE", then
            // "T.[ConnectionID] = @ConnectionID AND", then "T.[Status] IN( ?,?)".
            for (int i = 0; i < whereClause.Count; i++)
            {
                todoQuery.Append(whereClause[i]);

                if (i < whereClause.Count - 1)
                {
                    todoQuery.AppendLine(" AND");
                }
                else
                {
                    todoQuery.AppendLine(string.Empty);
                }
            }

            DataTable table = this.DataSource.GetData(todoQuery.ToString(), filterParameters.ToArray());
            if (table == null)
            {
                return null;
            }

            // Each row becomes a new entity filled by its own FromDataRow. A table with no rows
            // yields an empty list, which is distinct from the null returned above.
            var returnValue = new List<TodoEntity>();
            foreach (System.Data.DataRow row in table.Rows)
            {
                TodoEntity entity = new TodoEntity();
                entity.FromDataRow(row);
                returnValue.Add(entity);
            }
            return returnValue;
        }

        /// <summary>
        /// A null entry is silently ignored.
        /// </summary>
        public override void SaveTodo(TodoEntity todo)
        {
            if (todo == null)
            {
                return;
            }

            // A separate existence query on the entry's ID chooses between insert and update.
            if (!this.TodoExists(todo.ID))
            {
                // These values are bound by position to the "?" marks in sqlInsertTodo, so the
                // array must keep that statement's column order. UserInfoID comes from
                // SecurityManager's current user, not from the entity. A null ClosedDate or
                // AssignedToUserID is sent as DBNull, and ModifiedDate is the current UTC time.
                IDbDataParameter[] parameters =
                new IDbDataParameter[] {
                DataSource.CreateParameter("@ID", DataSource.GetGuidValue(todo.ID)),
                DataSource.CreateParameter("@ConnectionID", DataSource.GetGuidValue(todo.ConnectionID)),
                DataSource.CreateParameter("@DueDate", todo.DueDate),
                DataSource.CreateParameter("@Name", todo.Name),
                DataSource.CreateParameter("@Priority", todo.Priority),
                DataSource.CreateParameter("@Data", todo.Data),
                DataSource.CreateParameter("@UserInfoID", DataSource.GetGuidValue(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("@SecurityGroup", null),
                DataSource.CreateParameter("@ClosedDate", todo.ClosedDate == null ? (object)DBNull.Value : todo.ClosedDate),
                DataSource.CreateParameter("@IsPrivate", todo.IsPrivate),
                DataSource.CreateParameter("@CustomField1", todo.CustomField1),
                DataSource.CreateParameter("@CustomField2", todo.CustomField2),
                DataSource.CreateParameter("@CustomField3", todo.CustomField3),
                DataSource.CreateParameter("@Comment", todo.Comment),
                DataSource.CreateParameter("@Status", todo.Status),
                DataSource.CreateParameter("@AssignedToUserID", todo.AssignedToUserID == null ? (object)DBNull.Value : DataSource.GetGuidValue(todo.AssignedToUserID.Value)),
                DataSource.CreateParameter("@CreationDate", todo.CreationDate),
                DataSource.CreateParameter("@CreatedByUserName", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("@CreatedByLoggedUserName", ToDBString(SecurityManager.CurrentLoggedUserName)),
                DataSource.CreateParameter("@ModifiedDate", DateTime.UtcNow),
                DataSource.CreateParameter("@ModifiedUsername", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("@ModifiedLoggedUserName", ToDBString(SecurityManager.CurrentLoggedUserName))
                };

                DataSource.ExecuteNonQuery(String.Format(sqlInsertTodo, DataSource.SQLTablePrefix), parameters);

            }
            else
            {
                // The order follows the SET list of sqlUpdateTodo, with @ID last to fill the
                // WHERE. ConnectionID, CreationDate and the creator names are not part of this
                // write, so they keep the values stored at insert time.
                IDbDataParameter[] parameters =
                    new IDbDataParameter[] {
                DataSource.CreateParameter("@DueDate", todo.DueDate),
                DataSource.CreateParameter("@Name", todo.Name),
                DataSource.CreateParameter("@Priority", todo.Priority),
                DataSource.CreateParameter("@Data", todo.Data),
                DataSource.CreateParameter("@UserInfoID", DataSource.GetGuidValue(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("@SecurityGroup", null),
                DataSource.CreateParameter("@ClosedDate", todo.ClosedDate == null ? (object)DBNull.Value : todo.ClosedDate),
                DataSource.CreateParameter("@IsPrivate", todo.IsPrivate),
                DataSource.CreateParameter("@CustomField1", todo.CustomField1),
                DataSource.CreateParameter("@CustomField2", todo.CustomField2),
                DataSource.CreateParameter("@CustomField3", todo.CustomField3),
                DataSource.CreateParameter("@Comment", todo.Comment),
                DataSource.CreateParameter("@Status", todo.Status),
                DataSource.CreateParameter("@AssignedToUserID", todo.AssignedToUserID == null ? (object)DBNull.Value : DataSource.GetGuidValue(todo.AssignedToUserID.Value)),
                DataSource.CreateParameter("@ModifiedDate", DateTime.UtcNow),
                DataSource.CreateParameter("@ModifiedUsername", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("@ModifiedLoggedUserName", ToDBString(SecurityManager.CurrentLoggedUserName)),
                DataSource.CreateParameter("@ID", DataSource.GetGuidValue(todo.ID))
                    };

                DataSource.ExecuteNonQuery(String.Format(sqlUpdateTodo, DataSource.SQLTablePrefix), parameters);

            }
        }

        /// <summary>
        /// Returns true only when the scalar from the existence query is above zero. That query is
        /// bound only to the given ID.
        /// </summary>
        public override Boolean TodoExists(Guid id)
        {
            IDbDataParameter[] parameters =
                new IDbDataParameter[] {
                DataSource.CreateParameter("@ID", DataSource.GetGuidValue(id))
                };

            return DataSource.ExecuteScalar(String.Format(sqlCheckTodoExists, DataSource.SQLTablePrefix), parameters) > 0;
        }

        /// <summary>
        /// Each column takes its value from the matching position in the insert parameter array.
        /// With a table prefix of "X_", this text targets the table X_Todo.
        /// </summary>
        private const String sqlInsertTodo = @"
INSERT INTO {0}Todo
           (ID, ConnectionID, DueDate, Name, Priority, Data, UserInfoID, SecurityGroup, ClosedDate, IsPrivate, CustomField1, CustomField2, CustomField3, Comment, Status, AssignedToUserID, CreationDate, CreatedByUserName, CreatedByLoggedUserName, ModifiedDate, ModifiedUsername, ModifiedLoggedUserName)
     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?);
";

        /// <summary>
        /// Sets 17 columns and matches the row on ID. It leaves the columns tied to the row's
        /// creation untouched.
        /// </summary>
        private const String sqlUpdateTodo = @"
UPDATE {0}Todo
SET 
    DueDate = ?
    ,Name = ?
    ,Priority = ?
    ,Data = ?
    ,UserInfoID = ?
    ,SecurityGroup = ?
    ,ClosedDate = ?
    ,IsPrivate = ?
    ,CustomField1 = ?
    ,CustomField2 = ?
    ,CustomField3 = ?
    ,Comment = ?
    ,Status = ?
    ,AssignedToUserID = ?
    ,ModifiedDate = ?
    ,ModifiedUsername = ?
    ,ModifiedLoggedUserName = ?
 WHERE ID = ?";
    }
}
