using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Connection data source manager class.
	/// </summary>
	public static partial class DataSourceManager
	{
		/// <summary>
		/// Event occurs after the current datasource has be changed.
		/// </summary>
		internal static void OnDataSourceChanged(BaseConnectionDataSource sender, EventArgs e)
		{
			DataSourceChanged?.Invoke(sender, e);
			_lastTickCount = 0;
		}

		private static bool _disableDataSourceChanged;

		#region Boolean company policies

		/// <summary>
		/// Returns if the data source settings history is allowed.
		/// </summary>
		public static bool AllowDataSourceSettingsHistory
		{
			get
			{
				if (DataSource.DataSourceType == DataSourceType.SQLServer)
				{
					return ((SQLServerConnectionDataSource)DataSource).AllowBetaDatabaseUpgrade;
				}

				return false;
			}
		}

        /// <summary>
        /// If the current datasource merges credentials with user's local credentials.
        /// </summary>
		public static bool MergeCredentials
        {
            get
            {
                if (DataSource != null && DataSource.IsEnterpriseDataSource)
                {
                    if (DataSourceSettings.LoadCredentialsInSessions && DataSource.Security.IsSupported)
                    {
                        return true;
                    }
                }

                if (OptionManager.Options.LoadCredentialsInSessions)
                {
                    return true;
                }

                return PolicyManager.Policy.EnableMergeCredentialListWithSessions;
            }
        }

        /// <summary>
        /// If the current datasource merges tools whith user's local tools
        /// </summary>
        public static bool MergeSessionTools
        {
            get
            {
                if (DataSource != null && DataSource.IsEnterpriseDataSource)
                {
                    if (DataSourceSettings.LoadSessionToolInSessions)
                    {
                        return true;
                    }
                }

                if (OptionManager.Options.LoadSessionToolInSessions)
                {
                    return true;
                }

                return PolicyManager.Policy.EnableMergeSessionToolListWithSessions;
            }
        }
        #endregion

        /// <summary>
        /// Current session state.
        /// </summary>
        public static DataSourceSessionState CurrentSessionState
		{
			get
			{
				var result = GetSessionState(DataSourceID);
				if (result == null)
				{
					result = new DataSourceSessionState(DataSourceID);
					AddSessionState(result);
				}

				return result;
			}
		}

		/// <summary>
		/// Gets or sets the data source.
		/// </summary>
		public static BaseConnectionDataSource DataSource
		{
			get { return ConnectionManager.DataSource; }
			set
			{
				ConnectionManager.DataSource = value;
			}
		}

		/// <summary>
		/// Gets the current datasource ID.
		/// </summary>
		public static string DataSourceID => DataSource?.ID.ToString();

		/// <summary>
		/// Returns the list of datasources in the option manager
		/// </summary>
		public static BaseConnectionDataSource[] DataSources => OptionManager.Options.DataSources;

		/// <summary>
		/// Return the current datasource settings.
		/// </summary>
		public static DataSourceSettings DataSourceSettings => ConnectionManager.DataSourceSettings;

		/// <summary>
		/// Gets the datasource data version.
		/// </summary>
		public static int DataVersion
		{
			get
			{
				if (RootConnectionManager.HasRootConnection)
				{
					return RootConnectionManager.RootConnection.Root.DataVersion;
				}

				return 0;
			}
		}

	    public static string DBID
	    {
	        get
	        {
	            if (DataSource != null)
	            {
	                if (string.IsNullOrEmpty(DataSource.DBID))
	                {
	                    return DataSource.ID.ToString();
	                }
	                else
	                {
	                    return DataSource.DBID;
	                }
	            }

	            return null;
	        }
	    }

		/// <summary>
		/// Determines when the mecanisme of changing the datasource is disabled.
		/// </summary>
		public static bool DisableDataSourceChanged
		{
			get => _disableDataSourceChanged;
		    set => _disableDataSourceChanged = value;
		}

		/// <summary>
		/// If the current data sourece is an advance one (Database).
		/// </summary>
		public static bool IsAdvancedDataSource => DataSource?.IsAdvancedDataSource == true;

	    /// <summary>
		/// If the current data source requires an upgrade.
		/// </summary>
		public static bool IsDatabaseUpgradeRequired => DataSource?.Upgrader?.IsUpgradeRequired == true;

		/// <summary>
		/// Determines if the current data source is read only.
		/// </summary>
		public static bool IsReadOnly => DataSource?.IsReadOnly == true;

		/// <summary>
		/// Determines if the current datasource is ready.
		/// </summary>
		public static bool IsReady => ConnectionManager.IsReady;

		/// <summary>
		/// Determines if the current datasource is ready or offline.
		/// </summary>
		public static bool IsReadyOrOffline => IsReady || OfflineManager.IsOffline;

		/// <summary>
		/// Return the current datasource user settings.
		/// </summary>
		public static DataSourceUserSettings UserSettings
		{
			get
			{
				if (DataSource.Security.IsSupported)
				{
					return SecurityManager.CustomSecurity != null ? SecurityManager.CustomSecurity.UserSettings : DataSource.UserSettings;
				}
				else
				{
					return DataSource.UserSettings;
				}
			}
		}

		/// <summary>
		/// Adds specified PowerShell credentials entry to the <see cref="Managers"/> collection.
		/// </summary>
		/// <param name="credentials">The PowerShell credentials to add.</param>
		public static void AddPowerShellCredentials(DataSourcePowerShellCredentials credentials)
		{
			if (credentials == null)
				return;

			_dataSourcePowerShellCredentials.Add(credentials);
		}

		/// <summary>
		/// Adds specified session state to the <see cref="Managers"/> collection.
		/// </summary>
		/// <param name="state">The session state to add.</param>
		public static void AddSessionState(DataSourceSessionState state)
		{
			if (state == null)
				return;

			var existingState = GetSessionState(state.DataSourceId);
			if (existingState == null)
			{
				_dataSourceSessionStates.Add(state);
			}
			else
			{
				MapObjectUtils.Map(state, existingState);
			}
		}

		/// <summary>
		/// Apply policies for the specified datasource settings.
		/// </summary>
		/// <param name="dataSourceSettings">The new datasource settings.</param>
		public static bool ApplyPolicies(DataSourceSettings dataSourceSettings)
		{
			if (dataSourceSettings == null)
			{
				return true;
			}

			var dataSource = DataSource;
			if (dataSource != null)
			{
				if (!string.IsNullOrEmpty(dataSourceSettings.DBID))
				{
					// Reassign the dbid to the current datasource.
					DataSource.DBID = dataSourceSettings.DBID;
				}

				if (dataSourceSettings.DisableDataSourcePassword)
				{
					StopDataSource();
				}

				if (dataSourceSettings.ForceApplicationPasswordWindows)
				{
					if (!StartupService.HasApplicationPassword)
					{
						StartupService.SetApplicationPassword("",true);
					}
				}

				if (dataSourceSettings.HideRegistration)
				{
					OptionManager.Options.UseDefaultRegistration = false;
				}

				if (!DataSource.Security.IsTwoFactorServerSideSupported)
				{
					if (dataSourceSettings.ForceDataSourceTwoFactor)
					{
						if (!DataSource.HasTwoFactorConfigured)
						{
							UIService.ShowErrorMessage(MsgResources.NeedConfigureTwoFactorForDataSource, false);
							return false;
						}
					}
				}

				if (dataSourceSettings.ForceApplicationGoogleAuthentification && string.IsNullOrEmpty(StartupService.GoogleAuthenticatorSecret))
				{
					if ((int)UIService.ShowQuestionMessage(MsgResources.YouNeedToHaveAGoogleAuthenticatorAccountToLogonDoYouWantToConfigureIt, UIResources.butConfigure, UIResources.butCancel) == 2)
					{
						return false;
					}

					var info = new TwoFactorInfo();
					if (!UIService.ConfigureGoogleAuthenticator(info, false))
					{
						return false;
					}

					LockService.GoogleAuthenticatorKey = info.Key;
				}
			}

			return true;
		}

		/// <summary>
		/// Validates the specified data source.
		/// </summary>
		/// <param name="dataSource">The data source.</param>
		public static bool CanSaveDataSourcePassword(BaseConnectionDataSource dataSource)
		{
			if (DataSource == null || dataSource == null || DataSource.ID != dataSource.ID)
			{
				return true;
			}

			return DataSourceSettings.DisableDataSourcePassword != true;
		}

		/// <summary>
		/// Creates a new instance of any inherited class of <see cref="DataSourceSettings"/> and set the default values.
		/// </summary>
		public static DataSourceSettings CreateNewDataSourceSettings()
		{
			var result = new DataSourceSettings();
			SetDefaultValues(result);
			return result;
		}

		/// <summary>
		/// Find an existing datasource using its id.
		/// </summary>
		/// <param name="id">The datasource id.</param>
		public static BaseConnectionDataSource FindDataSource(string id)
		{
			if (!ArrayUtils.IsNullOrEmpty(ConnectionManager.DataSources))
			{
				foreach (var source in ConnectionManager.DataSources)
				{
					if (source.ID.ToString() == id)
					{
						return source;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Find an existing datasource using its id.
		/// </summary>
		/// <param name="id">The datasource id.</param>
		public static BaseConnectionDataSource FindDataSource(Guid id)
		{
			if (!ArrayUtils.IsNullOrEmpty(ConnectionManager.DataSources))
			{
				foreach (var source in ConnectionManager.DataSources)
				{
					if (source.ID == id)
					{
						return source;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the manager associated with the <paramref name="dataSourceID"/>
		/// </summary>
		/// <param name="dataSourceID">The data source GUID</param>
		/// <returns></returns>
		public static BaseConnectionDataSource FindDataSourceByDataSourceID(string dataSourceID)
		{
			if (string.IsNullOrEmpty(dataSourceID))
				return null;

			foreach (var dataSource in OptionManager.Options.DataSourceList)
			{
			    if (string.Equals(dataSource.ID.ToString(), dataSourceID, StringComparison.InvariantCultureIgnoreCase))
			        return dataSource;
			}

			return null;
		}

		/// <summary>
		/// Returns the manager associated with the <paramref name="dbid"/>
		/// </summary>
		/// <param name="dbid">The data source GUID or data source ID/Version used in RDM for macOS</param>
		/// <returns></returns>
		public static BaseConnectionDataSource FindDataSourceByDBID(string dbid)
		{
			if (string.IsNullOrEmpty(dbid))
				return null;

			foreach (var dataSource in OptionManager.Options.DataSourceList)
			{
				if (string.Equals(dataSource.DBID, dbid, StringComparison.InvariantCultureIgnoreCase))
					return dataSource;

				if (string.Equals(dataSource.ID.ToString(), dbid, StringComparison.InvariantCultureIgnoreCase))
					return dataSource;
			}

			return null;
		}

		/// <summary>
		/// Returns the manager GUID associated with the <paramref name="dbid"/>
		/// </summary>
		/// <param name="dbid">The data source GUID or data source ID/Version used in RDM for macOS</param>
		/// <returns></returns>
		public static string FindDataSourceIDByDBID(string dbid)
		{
		    var dataSource = FindDataSourceByDBID(dbid);
		    return dataSource?.ID.ToString() ?? dbid;
		}

		/// <summary>
		/// Returns the credentials associated with the specified data source GUID.
		/// </summary>
		/// <param name="dataSourceId">The data source GUID.</param>
		public static DataSourcePowerShellCredentials FindPowerShellCredentials(string dataSourceId)
		{
			return _dataSourcePowerShellCredentials.Find(x => x.DataSourceId == dataSourceId);
		}

		/// <summary>
		/// Returns the default data source.
		/// </summary>
		/// <returns>The default data source. If no data source is found return null.</returns>
		public static BaseConnectionDataSource GetDefaultDataSource()
		{
			if (ArrayUtils.IsNullOrEmpty(ConnectionManager.DataSources))
			{
				return null;
			}

			foreach (var source in ConnectionManager.DataSources)
			{
				if (source.IsDefault)
				{
					return source;
				}
			}

			return ConnectionManager.DataSources[0];
		}

		/// <summary>
		/// Determines whether the specified data source is online.
		/// </summary>
		/// <param name="newDataSource">The new data source.</param>
		public static bool IsDataSourceOnline(BaseConnectionDataSource newDataSource)
		{
			using (var watch = DebugStopwatchManager.Create("IsDataSourceOnline"))
			{
				if (newDataSource.SupportPingOnline)
				{
					if (!newDataSource.PingOnline())
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Migrates the data sources.
		/// </summary>
		/// <param name="dataSources">A <see cref="SortableBindingList{BaseConnectionDataSource}"/> holding the data sources to migrate</param>
		public static void MigrateDataSources(SortableBindingList<BaseConnectionDataSource> dataSources)
		{
			if (dataSources == null || dataSources.Count == 0)
			{
				return;
			}

			// Regenerate the data source IDs when some of them are duplicated.
			MigrateDataSourcePlatformSpecific(dataSources);

			foreach (var j in dataSources)
			{
				if (!string.IsNullOrEmpty(j.OnlineBackupDataSourceName) && j.BackupConnectionType == BackupConnectionType.Undefined)
				{
					// The property BackupConnectionType was not set
					j.BackupConnectionType = BackupManager.OnlineBackupDescriptor.BackupConnectionType;
				}

				if (j is RDMSConnectionDataSource rdmsDataSource)
				{
					// Flush the password since prompt is now set
					if (rdmsDataSource.PromptForPassword)
					{
						rdmsDataSource.Password = string.Empty;
					}

					// Flush the user name since prompt is now set
					if (rdmsDataSource.PromptForUserName)
					{
						rdmsDataSource.UserName = string.Empty;
					}
				}
				else if (j is RDMOConnectionDataSource rdmoDataSource)
				{
					if (rdmoDataSource.PrivateVaultConnectionType == PrivateVaultConnectionType.Undefined)
					{
						if (string.IsNullOrEmpty(rdmoDataSource.PrivateVaultFileName))
						{
							rdmoDataSource.PrivateVaultFileName = StringUtils.NullToEmpty(rdmoDataSource.FileName);
						}
					}
				}
				else if (!(j is DaldevelOnlineDriveConnectionDataSource))
				{
					MigrateDataSourcePlatformSpecific(j);
				}
			}
		}

		/// <summary>
		/// Apply policies for the current datasource settings.
		/// </summary>
		public static void ProcesDataSourceSettingsPolicies()
		{
			var shouldSaveOptions = false;

			// Update the Updates auto check parameter if needed
			if (DataSourceSettings.DisableAutoUpdate && OptionManager.Options.CheckForUpdateAtStartup)
			{
				OptionManager.Options.CheckForUpdateAtStartup = false;
				OptionManager.Options.DisableAutoUpdate = true;
				shouldSaveOptions = true;
			}

			// Update the stack trace parameter if needed
			if (DataSourceSettings.DisableStackTrace && OptionManager.Options.DisableStackTrace != true)
			{
				OptionManager.Options.DisableStackTrace = true;
				shouldSaveOptions = true;
			}

			// Save the option
			if (shouldSaveOptions)
			{
				OptionManager.SaveOptions(false);
			}
		}

		/// <summary>
		/// Process the datasource settings serial and add it as a license if it is not expired and not already present.
		/// </summary>
		/// <returns>The license serial stored in the datasource settings when it has been added, otherwise null.</returns>
		public static string ProcessDataSourceSettingSerial()
		{
			var dataSourceSettings = DataSourceSettings;
			if (dataSourceSettings == null)
			{
				return null;
			}

			var serial = dataSourceSettings.Serial;
			if (string.IsNullOrEmpty(serial))
			{
				return null;
			}

			if (RegistrationManager.IsExpired(serial))
			{
				return null;
			}

			if (dataSourceSettings.Licenses.Any(x => x.Serial == serial))
			{
				return null;
			}

			var license = new DataSourceLicense(serial);
			SecurityManager.SaveLicense(license);
			LogManager.LogLicenseAdded(license);

			return serial;
		}

		/// <summary>
		/// Process the datasource settings messages: 
		/// 1. to stop showing the message if already showed for this DataSource (that's not the popup yes no)
		/// 2. or to show it if need to
		/// 3. then to remove the ignored message information if no message has to be shown
		/// </summary>
		/// <param name="dataSourceSettings">
		///     The datasource settings assignment thats read live in persistence file. This will contain the edited information if any. 
		///     This shouldn't be assigned to the ConnectionManager.DataSourceSettings to prevent any unwanted data saving.
		/// </param>
		/// <param name="connectionDataSource"></param>
		public static void ProcessDataSourceSystemMessage(DataSourceSettings dataSourceSettings, BaseConnectionDataSource connectionDataSource)
		{
			if (!string.IsNullOrEmpty(DataSourceSettings.SystemMessage))
			{
				// There is a message to be shown

				if (DataSourceSettings.SystemMessage == connectionDataSource.LastSystemMessage || PowerShellManager.IsPowerShell)
				{
					// The message did not change since we saved it the last time, we may have already shown it.
					return;
				}

				// The message has changed since we saved it the last time
				var systemMessage = dataSourceSettings.SystemMessage;
				var systemMessageSHA = EncryptionUtils.CreateSHAHash(systemMessage);

				// Check also if the user already requested that the message must not be shown again 
				var dataSourceIgnoredInfo = GetIgnoredSystemMessageInfo(dataSourceSettings, dataSourceSettings.DBID, false);
				if (dataSourceIgnoredInfo != null && dataSourceIgnoredInfo.Message == systemMessageSHA)
				{
					return;
				}

				ThreadManager.Invoke(() =>
				{
					// Warn the user a message is to be shown the first time he/she is using this datasource, or again after the message has changed
					var result = UIService.ShowSystemMessage(DataSourceManager.DataSourceSettings.SystemMessage);
					if (result.DontShowMessageAgain)
					{
						SaveSystemMessageIgnore(dataSourceSettings, systemMessageSHA);
					}
				},
				false);

				connectionDataSource.LastSystemMessage = DataSourceSettings.SystemMessage;
			}
			else
			{
				// No message to show: some message could have been shown already: clean it ("flush" it) since it's not to be shown anymore
				RemoveIgnoredSystemMessageInfo(dataSourceSettings.DBID);
			}
		}

		/// <summary>
		/// Removes the credentials associated with the specified data source GUID.
		/// </summary>
		/// <param name="dataSourceId">The data source GUID.</param>
		public static void RemovePowerShellCredentials(string dataSourceId)
		{
			var item = FindPowerShellCredentials(dataSourceId);
			if (item == null)
				return;

			_dataSourcePowerShellCredentials.Remove(item);
		}

		/// <summary>
		/// Removes the session state associated with the specified data source GUID.
		/// </summary>
		/// <param name="dataSourceId">The data source GUID.</param>
		public static void RemoveSessionState(string dataSourceId)
		{
			var item = GetSessionState(dataSourceId);
			if (item == null)
				return;

			_dataSourceSessionStates.Remove(item);
		}

		/// <summary>
		/// Saves the datasource settings.
		/// </summary>
		/// <param name="dataSource">The current datasource.</param>
		/// <param name="newDataSourceSettings">The new datasource settings.</param>
		public static void SaveDataSourceSettings(BaseConnectionDataSource dataSource, DataSourceSettings newDataSourceSettings)
		{
			dataSource.SaveDataSourceSettings(newDataSourceSettings);
			ConnectionManager.RefreshDataSourceSettings();
		}

		/// <summary>
		/// Save the user settings for the current security.
		/// </summary>
		public static void SaveUserSettings()
		{
			if (DataSource.Security.IsSupported && SecurityManager.CustomSecurity != null)
			{
			    SecurityManager.CustomSecurity.UserSettingsValue = SecurityManager.CustomSecurity.UserSettings.ToXml();
				DataSource.Security.SaveUserSettings();

				OfflineManager.Save(DataSource);
			}
			else
			{
				OptionManager.SaveOptions(true);
			}
		}

		public static void Tick()
		{
			_lastTickCount += 1;

			if (_lastTickCount > 29 * 60)
			{
				_lastTickCount = 0;

				if (DataSource != null)
				{
					DataSource.Tick();
				}
			}
		}

		/// <summary>
		/// Upgrades the data source.
		/// </summary>
		/// <returns>True if the upgrade were successful otherwise false.</returns>
		public static bool UpgradeDatabase()
		{
			if (!IsDatabaseUpgradeRequired)
			{
				return true;
			}

			return DataSource.Upgrader.Upgrade(false, null);
		}

		private static IgnoredSystemMessageInfo GetIgnoredSystemMessageInfo(DataSourceSettings dataSourceSettings, string dbid, bool createIfMissing)
		{
			foreach (var info in OptionManager.OptionExtension.IgnoredSystemMessageList)
			{
				if (info.DBID == dataSourceSettings.DBID && info.DBID == dbid)
				{
					return info;
				}
			}

			if (!createIfMissing)
			{
				return null;
			}

			var result = new IgnoredSystemMessageInfo(dbid);
			OptionManager.OptionExtension.IgnoredSystemMessageList.Add(result);
			return result;
		}

		private static DataSourceSessionState GetSessionState(string dataSourceId)
		{
			var id = dataSourceId.ToUpperInvariant();
			return _dataSourceSessionStates.Find(x => x.DataSourceId == id);
		}

		private static void RemoveIgnoredSystemMessageInfo(string dbid)
		{
			var info = GetIgnoredSystemMessageInfo(DataSourceSettings, dbid, false);
			if (info == null)
				return;

			OptionManager.OptionExtension.IgnoredSystemMessageList.Remove(info);
		}
	}
}
