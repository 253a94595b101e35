using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A data source kept as an XML file on Google Drive. No Google Drive client is part of this code: the data
    /// source is listed and kept in the options, but it cannot be opened.
    /// </summary>
    [Serializable]
    public class GoogleDriveConnectionDataSource : BaseXmlConnectionDataSource
    {
        public override DataSourceCategory DataSourceCategory => DataSourceCategory.NetworkDrive;

        public override DataSourceType DataSourceType => DataSourceType.XML;

        public override bool SupportOfflineMode => false;

        public override string TypeName => "GoogleDrive";

        public override bool Initialize()
        {
            LogManager.LogSilentError("Google Drive data sources cannot be opened: no Google Drive client is available");
            return false;
        }
    }
}
