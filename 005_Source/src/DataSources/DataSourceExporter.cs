/*
 * Wraps a bindable list of connection data sources for XML serialization. XmlSerializer skips the
 * list itself and reads and writes the DataSources array instead. That array copies the list out
 * on get and refills the same list on set.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    [XmlSerializerAssembly("RemoteDesktopManager.Core.XmlSerializers")]
    [Serializable]
    public class DataSourceExporter
    {
        [XmlIgnore]
        public SortableBindingList<BaseConnectionDataSource> DataSourceList { get { return this.dataSourceList; } }

        readonly SortableBindingList<BaseConnectionDataSource> dataSourceList = new SortableBindingList<BaseConnectionDataSource>();

        /// <summary>
        /// Each listed concrete type may appear as an array element; a data source subtype missing
        /// from this list cannot be serialized.
        /// </summary>
        [XmlArrayItem(typeof(MySQLConnectionDataSource))]
        [XmlArrayItem(typeof(SQLServerConnectionDataSource))]
        [XmlArrayItem(typeof(XmlConnectionDataSource))]
        [XmlArrayItem(typeof(RDMOConnectionDataSource))]
        [XmlArrayItem(typeof(RDMSConnectionDataSource))]
        [XmlArrayItem(typeof(S3ConnectionDataSource))]
        [XmlArrayItem(typeof(FtpConnectionDataSource))]
        [XmlArrayItem(typeof(WebDavConnectionDataSource))]
        [XmlArrayItem(typeof(MariaDBConnectionDataSource))]
        [XmlArrayItem(typeof(DropBoxConnectionDataSource))]
        [XmlArrayItem(typeof(DaldevelOnlineDriveConnectionDataSource))]
        [XmlArrayItem(typeof(GoogleDriveConnectionDataSource))]
        public BaseConnectionDataSource[] DataSources
        {
            get
            {
                // Returns a new array, so changing it leaves the list untouched.
                return this.DataSourceList.ToList().ToArray();
            }

            set
            {
                // Clearing first makes a set replace the contents rather than append to them; a
                // null value throws only after the list has been emptied.
                this.DataSourceList.Clear();
                foreach (var source in value)
                {
                    this.DataSourceList.Add(source);
                }
            }
        }
    }
}
