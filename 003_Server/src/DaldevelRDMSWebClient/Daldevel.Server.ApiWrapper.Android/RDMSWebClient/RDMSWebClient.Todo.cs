using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		/// <summary>
		/// The filter travels in the request body, not the query string, to this route.
		/// </summary>
		public InfoMultipleDataEntity<TodoEntity> GetTodoData(RDMSTodoFilter todoFilter)
		{
			return this.GetInfoMultipleFromBodyDataRequest<RDMSTodoFilter, TodoEntity>("/todo/get-todo-data", todoFilter);
		}

		public SaveInfoEntity SaveTodo(TodoEntity todo)
		{
			return this.PostRequest<TodoEntity>("/todo/savetodo", todo);
		}
	}
}
