/*
 * Handles data source access checks, deletion, lookup by GUID, legacy WebDav migration and
 * selection, all working on the shared OptionManager.Options data source list and
 * ConnectionManager.DataSource. Deleting an entry records its list index, starts background
 * deletion of its local file and offline folder, then removes the entry and saves options.
 * SelectDataSource sets ConnectionManager.DataSource, either from the UI picker or by GUID. The
 * private helpers are called from ApplyPolicies and from the system message flow elsewhere in this
 * class.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Connection data source manager class.
	/// </summary>
	public static partial class DataSourceManager
	{
		#region Public

        #region Boolean company policies

        /// <summary>
        /// If the current user has access to the data source.
        /// </summary>
		public static bool HasDataSourceAccess
		{
			get
			{
				if (DataSource != null)
				{
				    if (DataSource.Security != null)
				    {
				        if (DataSource.Security.IsSupported)
				        {
							// Offline mode denies settings access even when security is supported,
							// before any role check runs.
							if (OfflineManager.IsOffline)
							{
								return false;
							}

                            // If settings are not supported, control falls through to the final
                            // false.
                            if (DataSource.IsDataSourceSettingsSupported)
				            {
				                return SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceSettings);
				            }
				        }
				    }
				}

			    return false;
			}
		}

        /// <summary>
        /// If the current data source is using the PAM feature
        /// </summary>
        public static bool IsPamAvailable
		{
			get
			{
				// The as cast yields null for any other data source type, so non-RDMS sources
				// report false through the null-conditional check.
				var dataSource = DataSource as RDMSConnectionDataSource;
                if (dataSource?.ServerInfo != null)
				{
					// PAM needs both the server flag and the data source's own SupportPAM to be
					// true.
					if (dataSource.ServerInfo.PamEnabled)
					{
						return dataSource.SupportPAM;
					}
				}

			    return false;
			}
		}
		#endregion

		/// <summary>
		/// Determines if the view should be refresh onResume.
		/// </summary>
		public static bool IsRefreshViewOnResume { get; set; }

        /// <summary>
        /// Delete a connection data source.
        /// </summary>
        /// <param name="connectionDataSourceId"> Connection datasource id </param>
        public static int DeleteConnectionDataSource(string connectionDataSourceId)
        {
            // Returns -1 for an empty id, an unknown id or an entry missing from DataSourceList;
            // otherwise it returns the index the entry held before removal.
            if (string.IsNullOrEmpty(connectionDataSourceId))
            {
                return -1;
            }

            // A non-empty id that is not a valid GUID makes new Guid throw a FormatException,
            // which reaches the caller.
            var dataSource = GetConnectionDataSource(connectionDataSourceId);
            if (dataSource == null)
            {
                return -1;
            }

            var index = OptionManager.Options.DataSourceList.IndexOf(dataSource);
            if (index == -1)
            {
                return -1;
            }

            var fileName = string.Empty;
            var offlineFileName = string.Empty;

            // Only Online Drive and XML sources have a local file to delete; any other type leaves
            // fileName empty and skips this step.
            var splDeskDataSource = dataSource as DaldevelOnlineDriveConnectionDataSource;
            if (splDeskDataSource != null)
            {
                fileName = splDeskDataSource.FullFileName;
            }
            else
            {
                var xmlDataSource = dataSource as XmlConnectionDataSource;
                if (xmlDataSource != null)
                {
                    fileName = xmlDataSource.FullFileName;
                }
            }

            // Delete File
            if (string.IsNullOrEmpty(fileName) == false)
            {
                // The deletion runs in the background without being awaited, so the method returns
                // before it finishes and failures are only logged silently.
                Task.Run(() =>
                {
                    try
                    {
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                        }
                    }
                    catch (Exception e)
                    {
                        LogService.LogSilentError(e);
                    }
                });
            }

            offlineFileName = string.Empty;

            // Delete Offline Folder
            var offlineCopyFilePath = FileManager.GetOfflineFileName(dataSource, null);
            if (string.IsNullOrWhiteSpace(offlineCopyFilePath) == false)
            {
                // The offline copy's parent directory is deleted recursively, not just the file.
                offlineFileName = System.IO.Path.GetDirectoryName(offlineCopyFilePath);
            }

            if (!string.IsNullOrEmpty(offlineFileName))
            {
                Task.Run(() =>
                {

                    try
                    {
                        if (System.IO.Directory.Exists(offlineFileName))
                        {
                            System.IO.Directory.Delete(offlineFileName, true);
                        }
                    }
                    catch (Exception e)
                    {
                        LogService.LogSilentError(e);
                    }
                });
            }

            // Removal and saving happen whether or not the background deletions succeed.
            OptionManager.Options.DataSourceList.Remove(dataSource);
            OptionManager.SaveOptions(false);

            return index;
        }

	    /// <summary>
		/// Return the Connection data source by the connectionDataSourceID.
		/// </summary>
		public static BaseConnectionDataSource GetConnectionDataSource(Guid connectionDataSourceID)
		{
            // Returns null when no entry has the given ID.
            return OptionManager.Options.DataSourceList.FirstOrDefault(d => d.ID == connectionDataSourceID);
		}

		/// <summary>
		/// Return the Connection data source by the connectionDataSourceID.
		/// </summary>
		public static BaseConnectionDataSource GetConnectionDataSource(string connectionDataSourceID)
		{
			if (string.IsNullOrWhiteSpace(connectionDataSourceID))
			{
				return null;
			}

			return GetConnectionDataSource(new Guid(connectionDataSourceID));
		}

		/// <summary>
		/// Migrates the data source based on different platform requirements.
		/// </summary>
		/// <param name="dataSource">An instance of the datasource being migrated</param>
		public static bool MigrateDataSourcePlatformSpecific(BaseConnectionDataSource dataSource)
		{
			// Only WebDav sources that still have a legacy Host are migrated; since Host is
			// cleared below, a second call returns false.
			if (dataSource is WebDavConnectionDataSource webDataSource && !string.IsNullOrEmpty(webDataSource.Host))
			{
				if (!string.IsNullOrEmpty(webDataSource.FileName))
				{
					// Must run before Directory is cleared. Example: Directory "a" and FileName
					// "b.xml" give Filename FileUtils.Combine("a", "b.xml").
					webDataSource.Filename = FileUtils.Combine(webDataSource.Directory, webDataSource.FileName);
				}

				webDataSource.WebDavConnection.UserName = webDataSource.Username;
				webDataSource.Username = string.Empty;
				webDataSource.WebDavConnection.Port = webDataSource.Port;
				// After migration the legacy fields are reset: Port to -1, strings to empty, flags
				// to default.
				webDataSource.Port = -1;
				webDataSource.Directory = string.Empty;
				webDataSource.WebDavConnection.AlwaysAskForPassword = webDataSource.AlwaysAskForPassword;
				webDataSource.WebDavConnection.Password = webDataSource.Password;
				webDataSource.Password = string.Empty;
				webDataSource.WebDavConnection.Host = webDataSource.Host;
				webDataSource.Host = string.Empty;
				webDataSource.FileName = string.Empty;
				webDataSource.WebDavConnection.UseSsl = webDataSource.UseSsl;
				webDataSource.UseSsl = default;
				webDataSource.AlwaysAskForPassword = default;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Change the datasource.
		/// </summary>
		public static void SelectDataSource()
		{
			var newDataSource = UIService.SelectDataSource();
			// A null result leaves the current data source unchanged.
			if (newDataSource != null)
			{
				ConnectionManager.DataSource = newDataSource;
			}
		}

		/// <summary>
		/// Set the initial datasource.
		/// </summary>
		/// <param name="dataSourceID">The datasource ID.</param>
		public static bool SelectDataSource(Guid dataSourceID)
		{
			foreach (var source in OptionManager.Options.DataSources)
			{
				if (source.ID == dataSourceID)
				{
					// The GUID is stored as the last data source before the assignment, so it is
					// kept even if the setter does not accept the source.
					OptionManager.Options.LastDataSourceGuid = dataSourceID;
					ConnectionManager.DataSource = source;
					// Reports whether the ConnectionManager setter actually kept the new source.
					return ConnectionManager.DataSource == source;
				}
			}

			return false;
		}

		#endregion

		#region Private

		private static void StopDataSource()
		{
			// Reached from ApplyPolicies when DisableDataSourcePassword is set; options are saved
			// at once.
			DataSource.DisableDataSourcePassword();
			OptionManager.SaveOptions(false);
		}

		private static void SaveSystemMessageIgnore(DataSourceSettings dataSourceSettings, string systemMessageSHA)
		{
			// Creates the ignore entry if needed and stores the message SHA, so
			// ProcessDataSourceSystemMessage skips this same message later.
			GetIgnoredSystemMessageInfo(dataSourceSettings, dataSourceSettings.DBID, true).Message = systemMessageSHA;
			OptionManager.SaveOptionExtension();
		}

		#endregion

		#region Events

		/// <summary>
		/// Event occurs after the current datasource has be changed.
		/// </summary>
		public static event EventHandler DataSourceChanged;

	    #endregion
    }
}
