namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Closes the log entry written when a session was opened (found by <see cref="ResultID"/>); it ends now.
    /// </summary>
    public class LogConnectionClosedInfo : LogConnectionInfo
    {
        public LogConnectionClosedInfo(string resultID, string dataSourceID, string repositoryID, Connection connection, string closePrompt, bool hasSessionRecording, int activeTime)
        {
            this.ResultID = resultID;
            this.DataSourceID = dataSourceID;
            this.RepositoryID = repositoryID;
            this.Connection = connection;
            this.ClosePrompt = closePrompt;
            this.HasSessionRecording = hasSessionRecording;
            this.ActiveTime = activeTime;
            this.SetEndedNow();
        }

        /// <summary>
        /// Seconds the session was opened.
        /// </summary>
        public int ActiveTime { get; }

        public LogConnectionClosedMode CloseMode { get; set; }

        public string ClosePrompt { get; }

        public bool HasSessionRecording { get; }

        public string ResultID { get; }
    }
}
