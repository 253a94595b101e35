using System;
using System.Xml.Serialization;
using Daldevel.OnlineDrive.Cloud;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Kernel.Services;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable, XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    public class PrivateVaultDaldevelOnlineDriveConnectionDataSource : DaldevelOnlineDriveConnectionDataSource
    {
        public PrivateVaultDaldevelOnlineDriveConnectionDataSource()
        {
        }
    }
}
