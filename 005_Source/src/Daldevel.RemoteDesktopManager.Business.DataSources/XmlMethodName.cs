namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Methods of the RDM Server web service that older servers do not have, each given as the server version from
    /// which it exists (compared with the version of the server by <see cref="RDMSConnectionDataSource.IsSupportedSinceVersion"/>).
    /// </summary>
    public static class XmlMethodName
    {
        public const string EntryExpiringNotificationMethod = "2020.2";

        public const string GetHandbookPageSummaryMethod = "2019.2";

        public const string GetLastUsageLogsMethod = "2020.1";

        public const string GetPMServerMethod = "2021.1";

        public const string RoamingSettingsMethod = "2020.3";

        public const string SearchEntriesMethod = "2020.2";
    }
}
