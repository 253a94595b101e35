using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A data source stored on the online drive.
    /// </summary>
    public class RDMODriveDataSourceInfo
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
