using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class DataSourceManager
	{
        /// <summary>
        /// Sets the default values of new data source settings
        /// </summary>
        /// <param name="newDataSourceSettings">The data source settings to configure</param>
		private static void SetDefaultValues(DataSourceSettings newDataSourceSettings)
		{
			if (newDataSourceSettings == null)
			{
				return;
			}

			newDataSourceSettings.SecurityProviderName = DefaultSecurityProvider.ProviderName;

			// Generate an ID
			var guid = Guid.NewGuid();
			newDataSourceSettings.DBID = guid.ToString().ToUpperInvariant();
		}

		/// <summary>
		/// Regenerates the data source IDs when some of them are duplicated.
		/// </summary>
		/// <param name="dataSources">The data sources.</param>
		private static void MigrateDataSourcePlatformSpecific(SortableBindingList<BaseConnectionDataSource> dataSources)
		{
			var isBackupGUIDUnique = true;
			var ids = new List<string>();

			foreach (var dataSource in dataSources)
			{
				if (ids.Exists(x => x == dataSource.ID.ToString()))
				{
					isBackupGUIDUnique = false;
					break;
				}

				ids.Add(dataSource.ID.ToString());
			}

			if (!isBackupGUIDUnique)
			{
				LogManager.LogInfo("MigrateDataSourcePlatformSpecific: generate new GUIDs to avoid duplication");

				//There are duplicates, so we need to regenerate 
				foreach (var dsTemp in dataSources)
				{
					dsTemp.ID = Guid.NewGuid();
				}
			}
		}
	}
}
