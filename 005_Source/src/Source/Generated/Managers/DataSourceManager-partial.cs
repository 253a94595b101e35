/*
 * Shared static state for the partial DataSourceManager: a tick counter plus in-memory PowerShell
 * credential and session-state lists looked up by data source id.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class DataSourceManager
	{
		/// <summary>
		/// Tick increments this, and once it exceeds 1740 it resets to 0 and ticks the current data
		/// source; OnDataSourceChanged also resets it.
		/// </summary>
		private static int _lastTickCount;

		private static readonly List<DataSourcePowerShellCredentials> _dataSourcePowerShellCredentials = new List<DataSourcePowerShellCredentials>();

		private static readonly List<DataSourceSessionState> _dataSourceSessionStates = new List<DataSourceSessionState>();
	}
}
