using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogConnectionOpenedInfo : LogConnectionInfo
    {
        public LogConnectionOpenedInfo(Connection connection, string dataSourceID, string repositoryID, string message, string connectionUserName, Guid? resultID)
        {
            this.Connection = connection;
            this.DataSourceID = dataSourceID;
            this.RepositoryID = repositoryID;
            this.Message = message;
            this.ConnectionUserName = connectionUserName;
            this.ResultID = resultID;
            this.ConnectionLogMessage = ConnectionLogMessage.ConnectionOpened;
        }

        public ConnectionLogMessage ConnectionLogMessage { get; set; }

        public string ConnectionUserName { get; }

        public bool IsEmbedded { get; set; }

        public OpenConnectionMode OpenConnectionMode { get; set; }

        /// <summary>
        /// The ID of the opened session; the entry written for it gets this ID so the close can find it.
        /// </summary>
        public Guid? ResultID { get; }

        public bool SupportClose { get; set; }
    }
}
