using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The names and texts of the Dropbox data source.
    /// </summary>
    public static class DropBoxDataSourceStrings
    {
        public const string DefaultFileName = "Connections.xml";

        public const string NetworkUnavailable = "The network is unavailable.";

        public const string OfflineLoadStopwatchName = "DropBoxConnectionDataSource: LoadOfflineConnections";

        public const string RoyalTsAlternateExtension = ".RTS";

        public const string RoyalTsExtension = Constants.SourceFileExtensionRTS9;

        public const string RoyalTsV2Extension = Constants.SourceFileExtensionRTS10;

        public const string RoyalTsV3Extension = Constants.SourceFileExtensionRTS11;

        public const string TypeName = "Dropbox";
    }
}
