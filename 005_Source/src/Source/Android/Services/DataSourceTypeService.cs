/*
 * Exposes the manager's list of data-source types, read on each access, and a static lookup from a
 * name to a Type.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DataSourceTypeService : IDataSourceTypeService
    {
        public BaseConnectionDataSource[] DataSourceTypes => DataSourceTypeManager.DataSourceTypes;

        public string ServiceName => "DataSourceTypeService";

        /// <summary>
        /// Static, so it is called through the class name rather than an instance.
        /// </summary>
        public static Type FindType(string name)
        {
            return DataSourceTypeManager.FindType(name);
        }
    }
}
