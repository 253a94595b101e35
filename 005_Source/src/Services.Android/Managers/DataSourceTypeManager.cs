/*
 * Keeps a static, ordered registry of connection data source instances, filled with the built-in
 * types on first use, so callers can list them, register more and resolve a runtime type from its
 * short class name.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DataSourceTypeManager
    {
        /// <summary>
        /// Entries keep registration order, and nothing prevents duplicates.
        /// </summary>
        private static readonly List<BaseConnectionDataSource> _dataSources = new List<BaseConnectionDataSource>();

        static DataSourceTypeManager()
        {
            _dataSources.Clear();

            RegisterDataSource(new S3ConnectionDataSource());
            RegisterDataSource(new RDMOConnectionDataSource());
            RegisterDataSource(new DaldevelOnlineDriveConnectionDataSource());
            RegisterDataSource(new RDMSConnectionDataSource());
            RegisterDataSource(new DropBoxConnectionDataSource());
            RegisterDataSource(new FtpConnectionDataSource());
            RegisterDataSource(new GoogleDriveConnectionDataSource());
            RegisterDataSource(new MariaDBConnectionDataSource());
            RegisterDataSource(new SQLServerConnectionDataSource());
            RegisterDataSource(new MySQLConnectionDataSource());
            RegisterDataSource(new SFTPConnectionDataSource());
            RegisterDataSource(new SQLiteConnectionDataSource());
            RegisterDataSource(new WebDavConnectionDataSource());
            RegisterDataSource(new XmlConnectionDataSource());
        }

        public static BaseConnectionDataSource[] DataSourceTypes
        {
            // ToArray makes a new snapshot on each read, so changes to the returned array don't
            // affect the registry.
            get { return _dataSources.ToArray(); }
        }

        /// <summary>
        /// Matches on the class name without namespace, case-sensitively. For example,
        /// "FtpConnectionDataSource" finds the FTP type. The first match in registration order
        /// wins, and null comes back when nothing matches.
        /// </summary>
        public static Type FindType(string name)
        {
            BaseConnectionDataSource[] array = DataSourceTypes;

            for (int i = 0; i < array.Length; i++)
            {
                Type dataSourceType = array[i].GetType();
                if (dataSourceType.Name == name)
                {
                    return dataSourceType;
                }
            }

            return null;
        }

        public static void RegisterDataSource(BaseConnectionDataSource dataSource)
        {
            // Added instances go after the built-in ones, with no null or duplicate check.
            _dataSources.Add(dataSource);
        }

        public static void SetDefaultSettings(BaseConnectionDataSource connectionDataSource)
        {
            connectionDataSource.SetDefaultSettings();
        }
    }
}
