/*
 * Declares a private-vault variant of the online drive connection data source, inheriting every
 * behavior unchanged.
 */
using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable, XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    public class PrivateVaultDaldevelOnlineDriveConnectionDataSource : DaldevelOnlineDriveConnectionDataSource
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances when
        /// deserializing.
        /// </summary>
        public PrivateVaultDaldevelOnlineDriveConnectionDataSource()
        {
        }
    }
}
