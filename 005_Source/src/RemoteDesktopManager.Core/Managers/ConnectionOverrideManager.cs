using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Shared;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionOverrideManager
	{
		/// <summary>
		/// Local overrides for Connections in the currently selected DataSource.
		/// </summary>
		private static readonly List<BaseConnectionOverride> localOverrides = new List<BaseConnectionOverride>();

		/// <summary>
		/// Connection-specific user preferences.
		/// </summary>
		private static readonly List<BaseConnectionOverride> userOverrides = new List<BaseConnectionOverride>();

		/// <summary>
		/// Adds the connection override.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="connectionOverride">The connection override.</param>
		/// <param name="overrideMode">The override mode.</param>
		public static void AddConnectionOverride(Connection connection, BaseConnectionOverride connectionOverride, OverrideMode overrideMode)
		{
			if (connection == null)
			{
				return;
			}

			if (overrideMode == OverrideMode.UserOverride)
			{
				RemoveUserOverridesWithLock(connection.ID, userOverrides);

				if (connectionOverride != null && !connectionOverride.IsEmpty)
				{
					connectionOverride.ConnectionID = connection.ID;

					userOverrides.Add(connectionOverride);
				}
				
				UpdateUserOverrides();
				return;
			}
			else
			{
				RemoveUserOverridesWithLock(connection.ID, localOverrides);
			}

			// Save only if a override was given
			if (connectionOverride != null && !connectionOverride.IsEmpty)
			{
				connectionOverride.ConnectionID = connection.ID;

				localOverrides.Add(connectionOverride);
			}

			// Ultimately we save local overrides always (even if it does nothing) because sync data sources doesn't track changes for all connections
			UpdateLocalOverrides();
		}

		/// <summary>
		/// Edits the connection override.
		/// </summary>
		/// <param name="currentConnection">The current connection.</param>
		/// <param name="overrideMode">The override mode.</param>
		public static void EditConnectionOverride(Connection currentConnection, OverrideMode overrideMode)
		{
			var currentOverride = GetConnectionOverride(currentConnection, overrideMode);
			BaseConnectionOverride newOverride;
			var connectionOverrideMode = default(ConnectionOverrideMode);

			switch (overrideMode)
			{
				case OverrideMode.UserOverride:
					connectionOverrideMode = ConnectionOverrideMode.UserMode;
					break;
				default:
					connectionOverrideMode = ConnectionOverrideMode.LocalMode;
					break;
			}

			switch (currentConnection.ConnectionType)
			{
				case ConnectionType.RDPConfigured:
					newOverride = UIService.ShowDataEntryOverrideView(currentConnection, currentOverride, connectionOverrideMode);

					if (newOverride == null)
					{
						return;
					}

					AddConnectionOverride(currentConnection, newOverride, overrideMode);
					break;
				case ConnectionType.RDPFile:
					newOverride = UIService.ShowDataEntryOverrideView(currentConnection, currentOverride, connectionOverrideMode);

					if (newOverride == null)
					{
						return;
					}

					AddConnectionOverride(currentConnection, newOverride, overrideMode);
					break;
				case ConnectionType.Group:
					{
						var groupOverride = UIService.ShowGroupOverrideView(currentConnection, currentOverride, connectionOverrideMode);

						if (groupOverride == null)
						{
							return;
						}

						AddConnectionOverride(currentConnection, groupOverride, overrideMode);
						break;
					}
				case ConnectionType.CredentialOverride:
					{
						if (currentOverride == null)
						{
							currentOverride = new BaseConnectionOverride();
						}
						else
						{
							currentOverride.OverrideCredential = true;
						}

						if (currentOverride.OverrideCredential)
						{
							if (currentOverride.CredentialsConnection != null)
							{
								currentOverride.CredentialConnectionID = Guid.Empty;
								currentOverride.Credentials = currentOverride.CredentialsConnection.Credentials;
								currentOverride.CredentialsConnection = null;
							}
						}

						var credentialOverride = UIService.ShowCredentialOverrideView(currentConnection, currentOverride, connectionOverrideMode);

						if (credentialOverride == null)
						{
							return;
						}

						AddConnectionOverride(currentConnection, credentialOverride, overrideMode);
						break;
					}
				default:
					newOverride = UIService.ShowConnectionOverrideView(currentConnection, currentOverride, connectionOverrideMode);

					if (newOverride == null)
					{
						return;
					}

					AddConnectionOverride(currentConnection, newOverride, overrideMode);
					break;
			}

			ActionService.RefreshConnections(true, true, true, false, RefreshConnectionsMode.Filter);
		}

		/// <summary>
		/// Gets a value indicating whether [connection local override enabled].
		/// </summary>
		/// <value>
		/// <c>true</c> if [connection local override enabled]; otherwise, <c>false</c>.
		/// </value>
		public static bool ConnectionLocalOverrideEnabled => RegistrationManager.IsEnterpriseEdition;

		/// <summary>
		/// Gets or sets the connection local overrides saver string.
		/// </summary>
		/// <value>
		/// The connection local overrides saver string.
		/// </value>
		public static string ConnectionLocalOverridesSaverString
		{
			get
			{
				if (localOverrides.Count == 0)
				{
					return string.Empty;
				}

				var saver = new ConnectionOverrideSaver(localOverrides);

				var xmlOverride = SerializationManager.SaveObjectToString(saver);
				var compressedXmlOverride = CompressionUtils.CompressStringBase64(xmlOverride, CompressionUtilsMode.Lite);

				return compressedXmlOverride;

			}
			set
			{
				localOverrides.Clear();

				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				string strValue = value;

				try
				{
					if (!SerializationUtils.IsXml(strValue))
					{
						strValue = CompressionUtils.DecompressBase64AsString(strValue, CompressionUtilsMode.Lite);
					}
				}
				catch
				{
					// Do nothing
				}

				ConnectionOverrideSaver loader;

				try
				{
					loader = SerializationManager.LoadObjectFromString<ConnectionOverrideSaver>(strValue, true);
				}
				catch (Exception ex)
				{
					LogManager.LogSilentError(ex);
					loader = new ConnectionOverrideSaver();
				}

				loader.Fill(localOverrides);
			}
		}

		/// <summary>
		/// Gets a value indicating whether [connection user override enabled].
		/// </summary>
		/// <value>
		/// <c>true</c> if [connection user override enabled]; otherwise, <c>false</c>.
		/// </value>
		public static bool ConnectionUserOverrideEnabled
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;

				if (dataSource != null)
				{
					if (!ConnectionManager.DataSource.Security.IsConnectionUserOverrideSupported)
					{
						return false;
					}

					if (OfflineManager.IsOffline)
					{
						return OfflineManager.AllowOfflineEdit;
					}

					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets or sets the connection user overrides saver string.
		/// </summary>
		/// <value>
		/// The connection user overrides saver string.
		/// </value>
		public static string ConnectionUserOverridesSaverString
		{
			get
			{
				if (userOverrides.Count == 0)
				{
					return null;
				}

				var saver = new ConnectionOverrideSaver(userOverrides);

				var xmlOverride = SerializationManager.SaveObjectToString(saver);
				var compressedXmlOverride = CompressionUtils.CompressStringBase64(xmlOverride, CompressionUtilsMode.Lite);

				return compressedXmlOverride;

			}
			set
			{
				userOverrides.Clear();

				Kernel.OfflineService.SetUserOverrides(value);

				if (!string.IsNullOrEmpty(value))
				{
					if (DataSourceManager.DataSource != null)
					{
						DataSourceManager.DataSource.Security.SetCachedUserOverrides(value);
					}
				}

				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				string strValue = value;

				try
				{
					if (!SerializationManager.IsXml(strValue))
					{
						strValue = CompressionUtils.DecompressBase64AsString(strValue, CompressionUtilsMode.Lite);
					}
				}
				catch
				{
					// Do nothing
				}

				ConnectionOverrideSaver loader;

				try
				{
					loader = SerializationManager.LoadObjectFromString<ConnectionOverrideSaver>(strValue, true);
				}
				catch (Exception ex)
				{
					LogManager.LogSilentError(ex);
					loader = new ConnectionOverrideSaver();
				}

				loader.Fill(userOverrides);
			}
		}

		/// <summary>
		/// Gets a value indicating whether [connection user override supported].
		/// </summary>
		/// <value>
		/// <c>true</c> if [connection user override supported]; otherwise, <c>false</c>.
		/// </value>
		public static bool IsConnectionUserOverrideSupported => ConnectionManager.DataSource.Security.IsConnectionUserOverrideSupported;

		/// <summary>
		/// Applies the override.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="mode">The mode.</param>
		/// <param name="applyCredentials">if set to <c>true</c> [apply credentials].</param>
		public static void ApplyOverride(Connection connection, OverrideMode mode, bool applyCredentials)
		{
			if (connection == null || connection.DisableUserSpecificSettings)
			{
				return;
			}

			// Find overrides
			var connectionOverride = GetConnectionOverride(connection, mode);

			if (connectionOverride == null)
			{
				return;
			}

			connection.ApplyOverride(connectionOverride, applyCredentials);
		}

		/// <summary>
		/// Gets the connection override.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="mode">The mode.</param>
		/// <returns></returns>
		public static BaseConnectionOverride GetConnectionOverride(Connection connection, OverrideMode mode)
		{
			if (connection == null)
			{
				return null;
			}

			try
			{
				BaseConnectionOverride user = null;
				BaseConnectionOverride local = null;

				// Find overrides
				var userOvrArray = userOverrides.ToArray();

				for (int i = 0; i < userOvrArray.Length; i++)
				{
					var ovr = userOvrArray[i];

					if (ovr != null && ovr.ConnectionID == connection.ID)
					{
						user = ovr;
						break;
					}
				}

				var localOvrArray = localOverrides.ToArray();

				for (int i = 0; i < localOvrArray.Length; i++)
				{
					var ovr = localOvrArray[i];

					if (ovr != null && ovr.ConnectionID == connection.ID)
					{
						local = ovr;
						break;
					}
				}

				switch (mode)
				{
					case OverrideMode.UserOverride:
						return user;
					case OverrideMode.LocalOverride:
						return local;
					case OverrideMode.BestMatchingOverride:
						if (user != null)
						{
							if (ConnectionManager.DataSourceSettings.AllowUserSpecificSettings)
							{
								return user;
							}
						}

						if (ConnectionManager.DataSourceSettings.AllowLocalSpecificSettings)
						{
							return local;
						}

						return null;
				}
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
			}

			return null;
		}

		/// <summary>
		/// Gets the override mode.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <returns></returns>
		public static ConnectionSettingOverrideMode GetOverrideMode(Connection connection)
		{
			BaseConnectionOverride userOverride = null;
			BaseConnectionOverride localOverride = null;

			// Find overrides
			foreach (var current in userOverrides)
			{
				if (current.ConnectionID == connection.ID)
				{
					userOverride = current;
					break;
				}
			}

			foreach (var current in localOverrides)
			{
				if (current.ConnectionID == connection.ID)
				{
					localOverride = current;
					break;
				}
			}

			if (userOverride != null && localOverride != null)
			{
				return ConnectionSettingOverrideMode.BothOverrideMode;
			}

			if (userOverride != null)
			{
				return ConnectionSettingOverrideMode.UserOverrideMode;
			}

			if (localOverride != null)
			{
				return ConnectionSettingOverrideMode.LocalOverrideMode;
			}

			return ConnectionSettingOverrideMode.NoOverrideMode;
		}

		/// <summary>
		/// Determines whether the specified connection has credentials override.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="mode">The mode.</param>
		/// <returns>
		///   <c>true</c> if the specified connection has credentials override; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasCredentialsOverride(Connection connection, OverrideMode mode = OverrideMode.BestMatchingOverride)
		{
			var connectionOverride = GetConnectionOverride(connection, mode);

			return connectionOverride != null && connectionOverride.OverrideCredential;
		}

		/// <summary>
		/// Determines whether the specified connection has override.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="mode">The mode.</param>
		/// <returns>
		///   <c>true</c> if the specified connection has override; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasOverride(Connection connection, OverrideMode mode = OverrideMode.BestMatchingOverride)
		{
			var connectionOverride = GetConnectionOverride(connection, mode);

			return connectionOverride != null;
		}

		/// <summary>
		/// Removes the user override.
		/// </summary>
		/// <param name="currentConnection">The current connection.</param>
		/// <param name="mode">The mode.</param>
		public static void RemoveUserOverride(Connection currentConnection, OverrideMode mode)
		{
			if (currentConnection == null)
			{
				return;
			}

			switch (mode)
			{
				case OverrideMode.UserOverride:
					RemoveUserOverridesWithLock(currentConnection.ID, userOverrides);
					UpdateUserOverrides();
					break;
				case OverrideMode.LocalOverride:
					RemoveUserOverridesWithLock(currentConnection.ID, localOverrides);
					UpdateLocalOverrides();
					break;
			}
		}

		/// <summary>
		/// Removes the user overrides lock.
		/// </summary>
		/// <param name="connectionId">The connection identifier.</param>
		private static void RemoveUserOverridesWithLock(Guid connectionId, List<BaseConnectionOverride> listToRemoveFrom)
		{
			for (int i = listToRemoveFrom.Count - 1; i >= 0; i--)
			{
				var curOverride = listToRemoveFrom[i];
				if (curOverride.ConnectionID == connectionId)
				{
					listToRemoveFrom.Remove(curOverride);
				}
			}
		}

		/// <summary>
		/// Updates the local overrides.
		/// </summary>
		private static void UpdateLocalOverrides()
		{
			OptionManager.OptionExtension.ConnectionLocalOverrides = ConnectionLocalOverridesSaverString;
			OptionManager.SaveOptionExtension();
		}

		/// <summary>
		/// Updates the user overrides.
		/// </summary>
		private static void UpdateUserOverrides()
		{
			var dataSource = ConnectionManager.DataSource;

			if (dataSource != null)
			{
				var data = ConnectionUserOverridesSaverString;

				if (!OfflineManager.IsOffline)
				{
					ConnectionManager.DataSource.SaveConnectionOverrides(data);
				}

				OfflineManager.SetUserOverrides(data);
			}
		}
	}
}
