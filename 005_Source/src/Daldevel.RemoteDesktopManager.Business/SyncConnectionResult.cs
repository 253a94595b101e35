using System.Collections.Generic;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a synchronization found for a data source and repository; it is applied once all its tasks are done.
    /// </summary>
    public class SyncConnectionResult
    {
        private readonly List<SyncConnectionAction> actions = new List<SyncConnectionAction>();
        private int completedTaskCount;

        public SyncConnectionResult(int taskCount, string dataSourceId, string repositoryId)
        {
            this.TaskCount = taskCount;
            this.DataSourceId = dataSourceId;
            this.RepositoryId = repositoryId;
        }

        public SyncConnectionAction[] Actions
        {
            get
            {
                lock (this.actions)
                {
                    return this.actions.ToArray();
                }
            }
        }

        public int CompletedTaskCount
        {
            get { return this.completedTaskCount; }
        }

        public string DataSourceId { get; }

        public string RepositoryId { get; }

        public int TaskCount { get; }

        public void AddAction(SyncConnectionAction action)
        {
            if (action == null)
            {
                return;
            }

            lock (this.actions)
            {
                this.actions.Add(action);
            }
        }

        /// <summary>
        /// Marks one of the tasks as done.
        /// </summary>
        public void CompleteTask()
        {
            Interlocked.Increment(ref this.completedTaskCount);
        }
    }
}
