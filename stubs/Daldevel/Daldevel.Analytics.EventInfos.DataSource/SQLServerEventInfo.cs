// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos.DataSource
{
    /// <summary>
    /// Details of a SQL Server data source.
    /// </summary>
    public class SQLServerEventInfo
    {
        public SQLServerEventInfo(string loginMode, bool isSqlAzure, int numberOfRepositories)
        {
            this.LoginMode = loginMode;
            this.IsSqlAzure = isSqlAzure;
            this.NumberOfRepositories = numberOfRepositories;
        }

        public bool IsSqlAzure { get; }

        public string LoginMode { get; }

        public int NumberOfRepositories { get; }
    }
}
