/*
 * Defines a MariaDB data source that reuses the MySQL connection data source's behaviour. It
 * changes only its images, type identity and display name, and supplies a MariaDB-specific
 * security sub data source.
 */
using System;
using System.Xml.Serialization;
using Core.Extensions;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class MariaDBConnectionDataSource : MySQLConnectionDataSource
    {
        public override Core.Graphics.IImage DashboardImageLarge => ImageResources.DashboardMariaDBLarge;
        public override Core.Graphics.IImage ImageLarge => ImageResources.DataSourceMariaDBLarge;
        public override Core.Graphics.IImage ImageSmall => ImageResources.DataSourceMariaDBSmall;
        public override DataSourceType DataSourceType => DataSourceType.MariaDB;
        /// <summary>
        /// The name is derived from the overridden DataSourceType, so it reads MariaDB rather than
        /// MySQL.
        /// </summary>
        public override string TypeName => DataSourceType.ToReadableString();

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new MariaDBSecuritySubDataSource();
        }
    }
}
