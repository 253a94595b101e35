/*
 * Keeps a static registry of synchronizer descriptors (only an EC2 descriptor is registered here),
 * the current list of synchronizer connections and a per-connection last-synchronization
 * timestamp. Synchronize runs one connection on a background task after edition, permission and
 * offline checks, then hands its SyncConnectionResult to ProcessResult. ProcessResult applies the
 * deletions, moves and additions to the data source inside one batch through ThreadManager.Invoke.
 * SynchronizeAll runs cloned copies of every synchronizer connection one after another on a single
 * task. Tick and ElapsedRefreshSynchronization are counters that call SynchronizeAll once their
 * thresholds are passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Shared;
using Daldevel.Utils;
namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>A synchronize type manager.</summary>
	public static class SyncTypeManager
	{
		const int _secondInMinutes = 60;
		/// <summary>
		/// Tick compares with &lt;=, so SynchronizeAll is reached on the 61st call, not the 60th.
		/// </summary>
		const int _tickCountBeforeSynchronizeAll = 60;

		static readonly List<SyncTypeDescriptor> _syncTypeDescriptors;
		/// <summary>
		/// A list of pairs rather than a dictionary; AddAwsLastSynchronizationDate removes any old
		/// pair before adding, so each connection ID has at most one entry.
		/// </summary>
		static readonly List<KeyValuePair<Guid, DateTime>> _awsLastSynchronizationDates;
		/// <summary>
		/// Counts calls to ElapsedRefreshSynchronization since the last forced refresh, not elapsed
		/// wall time.
		/// </summary>
		static int forceSynchronizationRefreshInSeconds;
		/// <summary>
		/// Set by Tick before it starts a scheduled run; Tick skips all later runs until Reset
		/// clears it.
		/// </summary>
		static bool _isCurrentlySyncAll;
		static int _tickCount;
		static int _RunningSynchronizerCount;
		static List<Connection> _SyncConnections;
		static System.Timers.Timer _TimerForceRefresh;

		static SyncTypeManager()
		{
			// The list must exist before InitializeDescriptors, which adds to it.
			_syncTypeDescriptors = new List<SyncTypeDescriptor>();
			SyncTypeManager.InitializeDescriptors();
			_awsLastSynchronizationDates = new List<KeyValuePair<Guid, DateTime>>();
			SyncConnections = new List<Connection>();
		}
		/// <summary>Gets the descriptors.</summary>
		/// <value>The descriptors.</value>
		public static SyncTypeDescriptor[] Descriptors => _syncTypeDescriptors.ToArray();

		/// <summary>Gets or sets the running synchronizer count.</summary>
		/// <value>The running synchronizer count.</value>
		public static int RunningSynchronizerCount
		{
			get
			{
				return _RunningSynchronizerCount;
			}
			set
			{
				_RunningSynchronizerCount = value;
			}
		}

		/// <summary>Gets the synchronize connections.</summary>
		/// <value>The synchronize connections.</value>
		public static List<Connection> SyncConnections
		{
			get
			{
				return _SyncConnections;
			}
			private set
			{
				_SyncConnections = value;
			}
		}

		/// <summary>Gets the timer force refresh.</summary>
		/// <value>The timer force refresh.</value>
		public static System.Timers.Timer TimerForceRefresh
		{
			get
			{
				return _TimerForceRefresh;
			}
			set
			{
				_TimerForceRefresh = value;
			}
		}

		/// <summary>Searches for the first type.</summary>
		/// <param name="connection">The connection.</param>
		/// <returns>The synchronize type descriptor, null could not match the connection.</returns>
		public static SyncTypeDescriptor Find(Connection connection)
		{
			// Only connections of type Synchronizer can have a descriptor; any other connection,
			// or null, yields null.
			if (connection == null || connection.ConnectionType != ConnectionType.Synchronizer)
			{
				return null;
			}
			foreach (var item in _syncTypeDescriptors)
			{
				if (item.ConnectionType != connection.Sync.SyncType)
				{
					continue;
				}
				// Null and empty sub types compare equal, and case is ignored by upper-casing both
				// sides; the sub type comes from the connection's document.
				if (item.SubType.NullToEmpty().ToUpper() == connection.Document.ConnectionSubType.NullToEmpty().ToUpper())
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>Searches for the syncable descriptor with specified type.</summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		/// <returns>Synchronizer descriptor or null if not found.</returns>
		public static SyncTypeDescriptor Find(SyncConnectionType connectionType, string connectionSubType)
		{
			foreach (var item in _syncTypeDescriptors)
			{
				if (item.ConnectionType != connectionType)
				{
					continue;
				}
				// Same match as the other overload: first descriptor with the same type and a
				// case-insensitive equal sub type, with null treated as empty.
				if (item.SubType.NullToEmpty().ToUpper() == connectionSubType.NullToEmpty().ToUpper())
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>Gets last synchronization date.</summary>
		/// <param name="connectionId">Identifier for the connection.</param>
		/// <returns>The last synchronization date.</returns>
		public static DateTime? GetLastSynchronizationDate(Guid connectionId)
		{
			// Linear search; returns null for a connection that has never been synchronized in
			// this process.
			foreach (var item in _awsLastSynchronizationDates)
			{
				if (item.Key == connectionId)
				{
					return item.Value;
				}
			}
			return null;
		}

		/// <summary>Gets type identifier.</summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		/// <returns>The type identifier.</returns>
		public static string GetTypeID(SyncConnectionType connectionType, string connectionSubType)
		{
			if (string.IsNullOrEmpty(connectionSubType))
			{
				return "Synchronizer." + connectionType.ToString();
			}
			// No separator is added: a type whose ToString is "T" with sub type "S" gives
			// "Synchronizer.TS", while a null or empty sub type gives "Synchronizer.T".
			return $"Synchronizer.{connectionType.ToString()}{connectionSubType}";
		}

		/// <summary>process a result.</summary>
		/// <param name="result">The result.</param>
		/// <returns>A SyncConnectionLog.</returns>
		public static SyncConnectionLog ProcessResult(SyncConnectionResult result)
		{
			// The result is discarded, and null returned, if it has no actions, if not all of its
			// tasks finished, or if the data source or repository it was created for is no longer
			// the current one.
			if (result.Actions.Length == 0 || result.TaskCount != result.CompletedTaskCount || !RepositoryManager.IsCurrentRepository(result.DataSourceId, result.RepositoryId))
			{
				return null;
			}

			SyncConnectionLog log = new SyncConnectionLog();

			ThreadManager.Invoke(delegate
			{
				// The batch is closed in the finally block, so it ends even if a delete, save or
				// add throws; the view refresh below runs only when no exception escaped.
				DataSourceManager.DataSource.BeginBatch();

				try
				{
					var actions = result.Actions;

					for (int i = 0; i < actions.Length; i++)
					{
						var action = actions[i];

						var deletedConnections = action.DeletedConnections;
						for (int j = 0; j < deletedConnections.Length; j++)
						{
							var deletedConnection = deletedConnections[j];

							// A deleted connection that is a child entry is not deleted itself; it
							// is removed from its parent and the parent is saved.
							if (deletedConnection.Parent == null)
							{
								ConnectionManager.DeleteConnection(ConnectionManager.DataSource, deletedConnection, ConnectionDataSourceDestination.Default);
							}
							else
							{
								var parent = deletedConnection.Parent;
								parent.RemoveChild(deletedConnection);

								ConnectionManager.SaveConnection(ConnectionManager.DataSource, parent, null, ConnectionDataSourceDestination.Default);
							}

							string message = string.Format(BusinessResources.LogMessage_SyncDeletedConnectionX, deletedConnection.NameExpanded);

							log.AddMessage(message);
							LogManager.LogConnectionInformation(action.Source, message);
						}

						var movedConnections = action.MovedConnections;
						for (int j = 0; j < movedConnections.Length; j++)
						{
							var movedConnection = movedConnections[j];

							var parent = movedConnection.Parent;

							if (parent != null)
							{
								// Sub-connections are unparented before the connection leaves its
								// parent, then the parent is saved without it.
								Kernel.ActionService.UnParentSubConnections(movedConnection.ToSingleArray());

								parent.RemoveChild(movedConnection);
								ConnectionManager.SaveConnection(ConnectionManager.DataSource, parent, null, ConnectionDataSourceDestination.Default);
							}

							// Moved entries go to the synchronizer's mismatch destination group,
							// and clearing CreationSource detaches them from the synchronizer that
							// created them.
							movedConnection.Group = action.Source.Sync.EntryMismatchDestinationGroup;
							movedConnection.CreationSource = "";
							ConnectionManager.SaveConnection(ConnectionManager.DataSource, movedConnection, null, ConnectionDataSourceDestination.Default);

							string message = string.Format(BusinessResources.LogMessage_SyncMovedConnectionXToY, movedConnection.NameExpanded, action.Source.Sync.EntryMismatchDestinationGroup);

							log.AddMessage(message);
							LogManager.LogConnectionInformation(action.Source, message);
						}

						var newConnections = action.NewConnections;
						for (int j = 0; j < newConnections.Length; j++)
						{
							var newConnection = newConnections[j];

							// Additions are applied after deletions and moves of the same action.
							ConnectionManager.AddConnection(DataSourceManager.DataSource, newConnection, false);

							string message = string.Format(BusinessResources.LogMessage_SyncAddedConnectionX, newConnection.NameExpanded);

							log.AddMessage(message);
							LogManager.LogConnectionInformation(action.Source, message);
						}
					}
				}
				finally
				{
					DataSourceManager.DataSource.EndBatch();
				}

				Kernel.UIService.RefreshView(false);
			}, false);

			return log;
		}

		/// <summary>Resets this object.</summary>
		public static void Reset()
		{
			_isCurrentlySyncAll = false;
		}

		/// <summary>Sets a synchronize connections.</summary>
		/// <param name="list">The list.</param>
		public static void SetSyncConnections(List<Connection> list)
		{
			// Cleared first, so a null list leaves the synchronizer list empty.
			SyncConnections.Clear();

			if (list == null)
			{
				return;
			}

			try
			{
				SyncConnections.AddRange(list.Where(o =>
					(o.ConnectionType == ConnectionType.Synchronizer)));
			}
			catch (Exception ex)
			{
				// Errors while filtering are only logged at debug level and not rethrown.
				LogManager.LogDebug(ex);
			}
		}

		/// <summary>Synchronizes the given connection.</summary>
		/// <param name="connection">The connection.</param>
		public static void Synchronize(Connection connection)
		{
			if (!RegistrationManager.IsEnterpriseEdition)
			{
				RegistrationManager.ShowFeatureNotSupported(MsgResources.SynchronizationIsOnlySupportedInTheEnterpriseEdition);
				return;
			}

			// Non-administrators may start a single synchronization only when the data source
			// settings allow it; SynchronizeAll has no such allowance.
			if (!SecurityManager.IsAdministrator && !ConnectionManager.DataSourceSettings.EnableSynchronizationByNonAdministrators)
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.SynchronizationCanOnlyBeStartedByAnAdministrator);
				return;
			}

			if (!SecurityRoleManager.CanExecute(connection))
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.UnableToExecuteAction);
				return;
			}

			// Returns silently when no synchronizer connections are known or the application is
			// offline.
			if (SyncConnections.Count == 0 || OfflineManager.IsOffline)
			{
				return;
			}

			// The result expects one task; ProcessResult ignores it unless CompletedTaskCount
			// reaches that one.
			SyncConnectionResult result = new SyncConnectionResult(1, DataSourceManager.DataSourceID, RepositoryManager.RepositoryID);

			Task t = new Task(new Action(delegate
			{
				SyncTypeManager.Sync(result, connection, false);
			}));

			// The continuation runs whether the task finished normally or threw, so ProcessResult
			// decides from the result counters alone.
			t.ContinueWith((task) =>
			{
				SyncConnectionLog result2 = ProcessResult(result);

				// After a manual synchronization the application can exit if it is set to close on
				// disconnect and no embedded connection is open.
				if (AutoOpenManager.CloseOnDisconnnect && Kernel.EmbeddedViewService.ConnectionCount == 0)
				{
					Kernel.UIService.ExitApplication();
				}

				if (result2 != null)
				{
					// A silent synchronizer shows nothing; otherwise the log text is shown, or a
					// "no new computer" message when the log is empty.
					if (!string.IsNullOrEmpty(result2.Message))
					{
						if (!connection.Sync.IsSilent)
						{
							Kernel.UIService.ShowMessage(result2.Message);
						}
					}
					else if (!connection.Sync.IsSilent)
					{
						Kernel.UIService.ShowMessage(MsgResources.NoNewComputerFound);
					}
				}
			});

			t.Start();
		}

		/// <summary>Synchronizes all.</summary>
		public static void SynchronizeAll()
		{
			if (!SecurityManager.IsAdministrator)
			{
				return;
			}

			if (!RegistrationManager.IsEnterpriseEdition || OfflineManager.IsOffline)
			{
				return;
			}

			// Works on a snapshot of clones, so later changes to SyncConnections or to the
			// original connections do not affect this run.
			var connections = SyncConnections.ToArray();

			if (connections.Length == 0)
			{
				return;
			}

			Connection[] connectionCopy = new Connection[connections.Length];

			for (int i = 0; i < connectionCopy.Length; i += 1)
			{
				connectionCopy[i] = connections[i].Clone(true, false);
			}

			Task.Factory.StartNew(new Action(delegate
			{
				// The data source and repository IDs are read once when the task starts;
				// ProcessResult drops results if the current repository changes during the run.
				string dataSourceId = DataSourceManager.DataSourceID;
				string repositoryId = RepositoryManager.RepositoryID;

				foreach (Connection conn in connectionCopy)
				{
					if (SecurityRoleManager.CanExecute(conn))
					{
						SyncConnectionResult result = new SyncConnectionResult(1, dataSourceId, repositoryId);
						// isSchedule is true, so connections without AutomaticSync are skipped
						// inside Sync; the returned logs are not shown to the user.
						SyncTypeManager.Sync(result, conn, true);
						ProcessResult(result);
					}
				}
			}));
		}

		/// <summary>Counts a tick and synchronizes all once the tick count is reached.</summary>
		public static void Tick()
		{
			// Each call counts one tick; after 61 calls the counter restarts at zero and a run is
			// attempted.
			_tickCount += 1;

			if (_tickCount <= _tickCountBeforeSynchronizeAll)
			{
				return;
			}

			_tickCount = 0;

			if (_isCurrentlySyncAll)
			{
				return;
			}

			_isCurrentlySyncAll = true;
			SynchronizeAll();
		}

		/// <summary>Adds an aws last synchronization date.</summary>
		/// <param name="connection">The connection.</param>
		static void AddAwsLastSynchronizationDate(Connection connection)
		{
			// A date is recorded only when the connection's ID is in SyncConnections; an existing
			// entry is replaced with the current local time.
			foreach (var connect in SyncConnections)
			{
				if (connect.ID != connection.ID)
				{
					continue;
				}
				if (_awsLastSynchronizationDates.Any(o => o.Key == connection.ID))
				{
					_awsLastSynchronizationDates.Remove(_awsLastSynchronizationDates.FirstOrDefault(o => o.Key == connection.ID));
				}
				_awsLastSynchronizationDates.Add(new KeyValuePair<Guid, DateTime>(connection.ID, DateTime.Now));
			}
		}

		/// <summary>Executes the elapsed operation.</summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event information.</param>
		static void ElapsedRefreshSynchronization(object sender, EventArgs e)
		{
			// Turning the option off resets the counter, so the next countdown starts from zero
			// when it is turned back on.
			if (!OptionManager.Options.SynchronizerForceAutomaticRefresh)
			{
				forceSynchronizationRefreshInSeconds = 0;
				return;
			}

			forceSynchronizationRefreshInSeconds += 1;

			// The option is in minutes and each call counts as one second: with a value of 5,
			// SynchronizeAll runs on the 300th call.
			if (forceSynchronizationRefreshInSeconds >= (OptionManager.Options.SynchronizerAutomaticRefreshTimer * _secondInMinutes))
			{
				forceSynchronizationRefreshInSeconds = 0;
				SynchronizeAll();
			}
		}

		/// <summary>Registers the EC 2 synchronize.</summary>
		static void InitializeDescriptors()
		{
			_syncTypeDescriptors.Add(new EC2SyncDescriptor());
		}

		/// <summary>Synchronizes all elements of the given connection.</summary>
		/// <param name="result">The result.</param>
		/// <param name="connection">The connection.</param>
		/// <param name="isSchedule">True if is schedule, false if not.</param>
		static void Sync(SyncConnectionResult result, Connection connection, bool isSchedule)
		{
			// Nothing runs for a null connection, when synchronizer execution is disabled in the
			// options, or for a scheduled run on a connection without automatic synchronization.
			if (connection == null ||
				!OptionManager.Options.SynchronizerEnableExecution ||
				(isSchedule && !connection.Sync.AutomaticSync))
			{
				return;
			}

			// Looks up by the connection's Sync settings, unlike Find(Connection), which reads the
			// sub type from the document.
			var descriptor = Find(connection.Sync.SyncType, connection.Sync.ConnectionSubType);
			if (descriptor == null)
			{
				return;
			}

			// The counter reflects synchronizations in progress; the finally block lowers it even
			// when the descriptor throws.
			RunningSynchronizerCount++;

			try
			{
				// Add AWS Date
				AddAwsLastSynchronizationDate(connection);

				// The date is recorded before the descriptor runs, so it is set even if the
				// synchronization itself fails.
				descriptor.Sync(result, connection);
			}
			finally
			{
				RunningSynchronizerCount--;
			}
		}
	}
}
