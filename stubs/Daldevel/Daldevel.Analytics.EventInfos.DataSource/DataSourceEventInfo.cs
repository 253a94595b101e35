// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos.DataSource
{
    /// <summary>
    /// The kind of data source in use and how many entries it holds, with the details of its kind.
    /// </summary>
    public class DataSourceEventInfo
    {
        public DataSourceEventInfo(string dataSourceType, int numberOfConnections, DPSEventInfo dpsEventInfo)
        {
            this.DataSourceType = dataSourceType;
            this.NumberOfConnections = numberOfConnections;
            this.DPSEventInfo = dpsEventInfo;
        }

        public DataSourceEventInfo(string dataSourceType, int numberOfConnections, SQLServerEventInfo sqlServerEventInfo)
        {
            this.DataSourceType = dataSourceType;
            this.NumberOfConnections = numberOfConnections;
            this.SQLServerEventInfo = sqlServerEventInfo;
        }

        public string DataSourceType { get; }

        public DPSEventInfo DPSEventInfo { get; }

        public int NumberOfConnections { get; }

        public SQLServerEventInfo SQLServerEventInfo { get; }
    }
}
