/*
 * Presents the app's data source state and operations behind IDataSourceService by handing almost
 * every member straight to DataSourceManager. The instance keeps no fields, so all instances read
 * and write the same manager state. The event accessors, the settable DataSource and
 * DisableDataSourceChanged, and the lookup, save, select and tick methods all pass through
 * unchanged. CreatePrivateVaultXmlDataSource is the one place with its own logic: it reads a data
 * source's private vault settings and builds a separate vault data source whose concrete type
 * depends on PrivateVaultConnectionType.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class DataSourceService : IDataSourceService
	{
		/// <summary>
		/// Handlers are added to and removed from the manager's event itself. A handler subscribed
		/// through any instance stays attached until it is removed with the same delegate, even
		/// after this object is gone.
		/// </summary>
		public event EventHandler DataSourceChanged
		{
			add
			{
				DataSourceManager.DataSourceChanged += value;
			}
			remove
			{
				DataSourceManager.DataSourceChanged -= value;
			}
		}

		public DataSourceSessionState CurrentSessionState
		{
			get
			{
				return DataSourceManager.CurrentSessionState;
			}
		}

		public BaseConnectionDataSource DataSource
		{
			get
			{
				return DataSourceManager.DataSource;
			}
			// Assigning here replaces the manager's current data source for every caller,
			// including the parameterless CreatePrivateVaultXmlDataSource overload.
			set
			{
				DataSourceManager.DataSource = value;
			}
		}

		public string DataSourceID
		{
			get
			{
				return DataSourceManager.DataSourceID;
			}
		}

		public BaseConnectionDataSource[] DataSources
		{
			get
			{
				return DataSourceManager.DataSources;
			}
		}

		public DataSourceSettings DataSourceSettings
		{
			get
			{
				return DataSourceManager.DataSourceSettings;
			}
		}

		public string DBID
		{
			get
			{
				return DataSourceManager.DBID;
			}
		}

		public bool DisableDataSourceChanged
		{
			get
			{
				return DataSourceManager.DisableDataSourceChanged;
			}
			set
			{
				DataSourceManager.DisableDataSourceChanged = value;
			}
		}

		public bool IsAdvancedDataSource
		{
			get
			{
				return DataSourceManager.IsAdvancedDataSource;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return DataSourceManager.IsReadOnly;
			}
		}

		public bool IsReady
		{
			get
			{
				return DataSourceManager.IsReady;
			}
		}

		public bool IsReadyOrOffline
		{
			get
			{
				return DataSourceManager.IsReadyOrOffline;
			}
		}

		public bool MergeCredentials
		{
			get
			{
				return DataSourceManager.MergeCredentials;
			}
		}

		/// <summary>
		/// A fixed literal, not taken from the type name, so renaming the class leaves it
		/// unchanged.
		/// </summary>
		public string ServiceName
		{
			get
			{
				return "DataSourceService";
			}
		}

		public DataSourceUserSettings UserSettings
		{
			get
			{
				return DataSourceManager.UserSettings;
			}
		}

		public bool CanSaveDataSourcePassword(BaseConnectionDataSource dataSource)
		{
			return DataSourceManager.CanSaveDataSourcePassword(dataSource);
		}

		/// <summary>
		/// Works on the manager's current data source. The other overload reads its properties
		/// without a null check, so a data source must be selected first.
		/// </summary>
		public BaseConnectionDataSource CreatePrivateVaultXmlDataSource()
		{
			return CreatePrivateVaultXmlDataSource(DataSourceManager.DataSource);
		}

		public BaseConnectionDataSource CreatePrivateVaultXmlDataSource(BaseConnectionDataSource dataSource)
		{
			// There are three outcomes. None gives null, and DaldevelOnlineDrive gives an
			// online-drive vault. Any other value falls through to an XML vault keyed by
			// PersonalDataSourceID.
			PrivateVaultConnectionType privateVaultConnectionType = dataSource.PrivateVaultConnectionType;
			if (privateVaultConnectionType == PrivateVaultConnectionType.None)
			{
				return null;
			}
			if (privateVaultConnectionType == PrivateVaultConnectionType.DaldevelOnlineDrive)
			{
				PrivateVaultDaldevelOnlineDriveConnectionDataSource privateVaultDaldevelOnlineDriveConnectionDataSource = new PrivateVaultDaldevelOnlineDriveConnectionDataSource();
				// The online-drive vault reuses the source's ID, carries over its master key
				// password and prompt setting, and is marked as running in private vault mode.
				privateVaultDaldevelOnlineDriveConnectionDataSource.ID = dataSource.ID;
				privateVaultDaldevelOnlineDriveConnectionDataSource.PromptForMasterKeyPassword = dataSource.PrivateVaultPromptForMasterKeyPassword;
				privateVaultDaldevelOnlineDriveConnectionDataSource.PrivateVaultMode = true;
				privateVaultDaldevelOnlineDriveConnectionDataSource.MasterKeyPassword = dataSource.PrivateVaultMasterKeyPassword;
				// For an RDMO source the vault inherits that connection's server and user name. A
				// null or empty PrivateVaultFileName falls back to the RDMO FileName, so a blank
				// vault file name with FileName "team" yields "team".
				RDMOConnectionDataSource rdmoConnectionDataSource = dataSource as RDMOConnectionDataSource;
				if (rdmoConnectionDataSource != null)
				{
					privateVaultDaldevelOnlineDriveConnectionDataSource.FileName = dataSource.PrivateVaultFileName;
					if (string.IsNullOrEmpty(privateVaultDaldevelOnlineDriveConnectionDataSource.FileName))
					{
						privateVaultDaldevelOnlineDriveConnectionDataSource.FileName = rdmoConnectionDataSource.FileName;
					}
					privateVaultDaldevelOnlineDriveConnectionDataSource.UseDefaultDaldevelOnlineCredentials = true;
					privateVaultDaldevelOnlineDriveConnectionDataSource.UserName = rdmoConnectionDataSource.UserName;
					privateVaultDaldevelOnlineDriveConnectionDataSource.Server = rdmoConnectionDataSource.Server;
				}
				else
				{
					// Any other source takes its user name and server from the global options and
					// RDMOManager. It keeps the vault file name as is, even when empty, and
					// UseDefaultDaldevelOnlineCredentials stays at its default.
					privateVaultDaldevelOnlineDriveConnectionDataSource.FileName = dataSource.PrivateVaultFileName;
					privateVaultDaldevelOnlineDriveConnectionDataSource.UserName = OptionManager.Options.RDMOUserName;
					privateVaultDaldevelOnlineDriveConnectionDataSource.Server = RDMOManager.Server;
				}
				return privateVaultDaldevelOnlineDriveConnectionDataSource;
			}
			// Here the ID comes from PersonalDataSourceID, not from ID as in the online-drive
			// branch.
			return new PrivateVaultXmlConnectionDataSource
			{
				ID = dataSource.PersonalDataSourceID
			};
		}

		public BaseConnectionDataSource FindDataSource(Guid id)
		{
			return DataSourceManager.FindDataSource(id);
		}

		public BaseConnectionDataSource FindDataSourceByDBID(string dbid)
		{
			return DataSourceManager.FindDataSourceByDBID(dbid);
		}

		public bool IsDataSourceOnline(BaseConnectionDataSource newDataSource)
		{
			return DataSourceManager.IsDataSourceOnline(newDataSource);
		}

		public string ProcessDataSourceSettingSerial()
		{
			return DataSourceManager.ProcessDataSourceSettingSerial();
		}

		public void SaveUserSettings()
		{
			DataSourceManager.SaveUserSettings();
		}

		public void SelectDataSource()
		{
			DataSourceManager.SelectDataSource();
		}

		public void Tick()
		{
			DataSourceManager.Tick();
		}
	}
}
