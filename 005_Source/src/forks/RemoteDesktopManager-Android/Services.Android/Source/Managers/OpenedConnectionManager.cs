/*
 * Tracks the remote sessions that are open, each wrapped in a ConnectionWatcher, and cleans them
 * up once their results report closed. AddOpenedConnection records a session ID under the result's
 * ID, appends the watcher, keeps a clone as the last opened connection, sends an "opened"
 * broadcast and arms a timer. Each timer tick runs UpdateOpenedConnections, which walks the
 * watchers, drops the closed ones, logs their disconnection, may close or prompt to close their
 * VPN and refreshes the main form. The sweep turns the timer off while it works and turns it back
 * on only while watchers remain. Terminate runs a last sweep, passes each remaining watcher to
 * LogDisconnection and empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Android.OS;
using Android.Runtime;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class OpenedConnectionManager
    {
        /// <summary>
        /// Each broadcast string equals its own field name through nameof, for example
        /// "BroadcastActionConnectionOpened", so senders and receivers can match on that text.
        /// </summary>
        public static string BroadcastActionConnectionClosed = $"{nameof(BroadcastActionConnectionClosed)}";
        public static string BroadcastActionConnectionOpened = $"{nameof(BroadcastActionConnectionOpened)}";
        public static string BroadcastActionConnectionReconnect = $"{nameof(BroadcastActionConnectionReconnect)}";
        public static string BroadcastCategoryConnectionOperation = $"{nameof(BroadcastCategoryConnectionOperation)}";
        /// <summary>
        /// The timer is built and wired before the collections, but it is enabled only on the last
        /// line, so the first tick finds every field initialised. A System.Timers.Timer with no
        /// synchronizing object raises Elapsed on a thread-pool thread, which is why the list needs
        /// its own lock.
        /// </summary>
        static OpenedConnectionManager()
        {
            updateTimer = new System.Timers.Timer();
            updateTimer.Interval = 1;
            updateTimer.Elapsed += UpdateTimer_Elapsed;
            connectionWatchers = new List<ConnectionWatcher>();
            connectionWatchersLock = new object();
            sessionIDsByResultID = new Hashtable();
            updateTimer.Enabled = true;
        }

        /// <summary>
        /// Watchers in insertion order. Add, snapshot, sweep and clear go through
        /// connectionWatchersLock.
        /// </summary>
        private static readonly List<ConnectionWatcher> connectionWatchers;
        private static readonly object connectionWatchersLock;
        /// <summary>
        /// Maps ConnectionResult.ID, as a Guid string in the default hyphenated form, to the
        /// SessionID built from that result's connection when it was added.
        /// </summary>
        private static readonly Hashtable sessionIDsByResultID;
        private static readonly System.Timers.Timer updateTimer;
        private static Connection lastOpenConnection;

        /// <summary>
        /// Also counts watchers whose result is already closed but has not yet been removed by the
        /// next sweep.
        /// </summary>
        public static bool HasTrackedConnections => OpenedConnectionManager.connectionWatchers.Count > 0;

        /// <summary>
        /// False until data source settings exist. After that it is true only while the UI is in
        /// tab view mode.
        /// </summary>
        public static bool IsCurrent
        {
            get
            {
                if (DataSourceManager.DataSourceSettings == null)
                {
                    return false;
                }

                return UIService.ViewMode == ViewMode.Tab;
            }
        }

        public static Connection LastOpenConnection
        {
            get { return lastOpenConnection; }
            private set { lastOpenConnection = value; }
        }

        /// <summary>
        /// Builds a fresh array under the lock, so callers can loop over it while the live list
        /// changes. Watchers without a connection, and watchers whose result is closed, are left
        /// out.
        /// </summary>
        public static Connection[] OpenedConnections
        {
            get
            {
                lock (connectionWatchersLock)
                {
                    List<Connection> list = new List<Connection>();
                    foreach (ConnectionWatcher watcher in OpenedConnectionManager.connectionWatchers)
                    {
                        Connection connection = watcher.ConnectionResult.Connection;
                        if (connection != null)
                        {
                            if (!watcher.ConnectionResult.IsClosed)
                            {
                                list.Add(connection);
                            }
                        }
                    }

                    return list.ToArray();
                }
            }
        }

        /// <summary>
        /// A null watcher is ignored. Re-adding a result with the same ID overwrites its session ID
        /// entry, but the watcher list gains a second entry.
        /// </summary>
        public static void AddOpenedConnection(ConnectionWatcher connectionWatcher)
        {
            if (connectionWatcher == null)
            {
                return;
            }

            Connection connection = connectionWatcher.ConnectionResult.Connection;

            // The session ID is stored before the watcher joins the list, so a lookup by result ID
            // already works by the time the session shows up in OpenedConnections.
            Hashtable obj = OpenedConnectionManager.sessionIDsByResultID;
            Guid key = connectionWatcher.ConnectionResult.ID;
            obj[key.ToString()] = SessionID.FromConnection(connection);

            lock (connectionWatchersLock)
            {
                connectionWatchers.Add(connectionWatcher);
            }

            // LastOpenConnection holds a clone of the connection, not the tracked instance itself.
            LastOpenConnection = (connection).Clone(true, false);

            // The broadcast goes out after the list add, so a receiver that reads
            // OpenedConnections sees the new session.
            global::Services.Android.Helpers.BroadcastManagerUtils.SendBroadcast(OpenedConnectionManager.BroadcastCategoryConnectionOperation,
                                                    OpenedConnectionManager.BroadcastActionConnectionOpened);
            // Re-arms the timer, which a sweep switches off whenever it leaves the list empty.
            updateTimer.Enabled = true;
        }

        /// <summary>
        /// The property is cleared before the old clone is disposed, so a reader never gets a
        /// disposed object back from LastOpenConnection. Calling it when nothing is stored does
        /// nothing.
        /// </summary>
        public static void ClearLastOpenConnection()
        {
            Connection lastOpenConnection = LastOpenConnection;
            LastOpenConnection = null;
            if (lastOpenConnection != null)
            {
                lastOpenConnection.Dispose();
            }
        }

        /// <summary>
        /// A null session ID is turned into Guid.Empty and looked up like any other ID.
        /// </summary>
        public static void Close(SessionID sessionID)
        {
            Close(sessionID != null ? sessionID.ConnectionID : Guid.Empty);
        }

        /// <summary>
        /// Does nothing if the ID does not resolve to a connection. A VPN connection is prepared
        /// and then closed with force set. Every watcher whose connection has this ID then has its
        /// result closed; the watchers stay in the list until a sweep finds them closed. After that
        /// the connection is checked in and, if it is running elsewhere, the shared states are
        /// refreshed.
        /// </summary>
        public static void Close(Guid connectionId)
        {
            Connection connection = ConnectionManager.FindConnection(connectionId, null);
            if (connection != null)
            {
                if (connection.ConnectionType == ConnectionType.VPN)
                {
                    connection = ConnectionManager.Prepare(connection, false, false, false, true, true,
                        CredentialResolveMode.Auto);

                    VPNManager.CloseVPN(connection, true);
                }

                IEnumerable<ConnectionWatcher> filteredCW =
                    OpenedConnectionManager.connectionWatchers.Where(cw => cw.ConnectionResult.Connection.ID == connectionId);

                filteredCW.ForEach(cw => cw.ConnectionResult.Close());

                ActionService.CheckInAutomaticallyOnClose(connection);

                if (ConnectionStateManager.IsRunningElsewhere(connection))
                {
                    ConnectionStateManager.RefreshConnectionStates();
                }
            }
        }

        /// <summary>
        /// The while loop runs at most once, because every branch breaks. Refresh comes first so
        /// that HasExited and MainWindowHandle show the process's current state. An exited process
        /// is left alone, a process with a main window is asked to close it, and any other process
        /// is killed. A null process counts as success, and any exception is logged silently and
        /// returns false.
        /// </summary>
        public static bool CloseProcess(Process process, Connection connection)
        {
            try
            {
                if (process == null)
                {
                    return true;
                }

                process.Refresh();

                while (true)
                {
                    if (process.HasExited)
                    {
                        break;
                    }

                    if (process.MainWindowHandle != IntPtr.Zero)
                    {
                        process.CloseMainWindow();
                        break;
                    }

                    process.Kill();
                    break;
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return false;
            }
        }

        /// <summary>
        /// Returns the first watcher whose connection ID matches, or null. When several watchers
        /// share an ID, only the earliest one is returned.
        /// </summary>
        public static ConnectionWatcher Find(Guid id)
        {
            foreach (ConnectionWatcher watcher in OpenedConnectionManager.connectionWatchers)
            {
                if (watcher.ConnectionResult.Connection.ID == id)
                {
                    return watcher;
                }
            }

            return null;
        }

        /// <summary>
        /// Like Find, but the connection type must also match.
        /// </summary>
        public static ConnectionWatcher FindByConnectionType(Guid connectionID, ConnectionType connectionType)
        {
            return connectionWatchers.FirstOrDefault(cw => (cw.ConnectionResult.Connection.ID == connectionID) && (cw.ConnectionResult.Connection.ConnectionType == connectionType));
        }

        /// <summary>
        /// Focuses the first watcher whose ID, type and GroupMain all match, and returns true. If
        /// none matches, it returns false without focusing anything.
        /// </summary>
        public static bool Focus(Guid id, ConnectionType connectionType, string groupName)
        {
            foreach (ConnectionWatcher watcher in OpenedConnectionManager.connectionWatchers)
            {
                if (watcher.ConnectionResult.Connection.ID != id)

                    continue;

                if (watcher.ConnectionResult.Connection.ConnectionType != connectionType)
                    continue;

                if (watcher.ConnectionResult.Connection.GroupMain != groupName)
                    continue;

                watcher.ConnectionResult.Focus();
                return true;
            }

            return false;
        }

        /// <summary>
        /// resultID must be in the Guid.ToString() form that AddOpenedConnection stored. An unknown
        /// ID gives null.
        /// </summary>
        public static SessionID GetConnectionFromResultID(string resultID)
        {
            if (!sessionIDsByResultID.ContainsKey(resultID))
            {
                return null;
            }

            return sessionIDsByResultID[resultID] as SessionID;
        }

        /// <summary>
        /// For each input connection, in input order, collects every watcher with the same ID and
        /// the requested type. A connection listed twice yields its watchers twice, and null or
        /// empty input gives an empty array.
        /// </summary>
        public static ConnectionWatcher[] GetOpenedConnectionsFromConnections(
            Connection[] currentConnections, ConnectionType connectionType)
        {
            if (ArrayUtils.IsNullOrEmpty(currentConnections))
            {
                return new ConnectionWatcher[0];
            }

            List<ConnectionWatcher> tabConnections = new List<ConnectionWatcher>();
            for (int index = 0; index < currentConnections.Length; index++)
            {
                Connection currentConnection = currentConnections[index];
                foreach (var cw in connectionWatchers)
                {
                    Connection originalCW = cw.ConnectionResult.Connection;
                    if (originalCW.ConnectionType != connectionType)

                        continue;
                    if (originalCW.ID != currentConnection.ID)

                        continue;
                    tabConnections.Add(cw);
                }
            }

            return tabConnections.ToArray();
        }

        /// <summary>
        /// With the option off this is always false. With it on, open embedded views count first,
        /// then any tracked watcher.
        /// </summary>
        public static bool HasOpenedConnectionOnClose()
        {
            if (OptionManager.Options.CheckOpenedConnectionOnClose)
            {
                if (!EmbeddedViewService.HasOpenedConnections())
                {
                    return HasTrackedConnections;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks only at direct children. Since IsOpened returns false for groups, sessions inside
        /// nested subgroups are not found.
        /// </summary>
        public static bool HasOpenedSubConnection(Connection parentConnection)
        {
            if (parentConnection.Children.Length == 0)
            {
                return false;
            }

            var children = parentConnection.Children;

            for (int i = 0; i < children.Length; i++)
            {
                if (!IsOpened(children[i]))
                    continue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Groups are never reported open. A VPN counts as open only when adapter detection is
        /// enabled and VPNManager reports it open. For other types the first watcher whose
        /// connection AreEquals this one decides the answer through IsRemoteApp with this
        /// connection's RemoteAppName, and later watchers are not checked.
        /// </summary>
        public static bool IsOpened(Connection connection)
        {

            if (connection == null)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Group)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.VPN)
            {
                if (connection.VPN.UseAdapterToDetectOpened)
                    return VPNManager.IsOpened(connection);

                return false;
            }

            foreach (ConnectionWatcher watcher in OpenedConnectionManager.connectionWatchers)
            {
                if (!ConnectionManager.AreEquals(watcher.ConnectionResult.Connection, connection))
                    continue;

                return watcher.ConnectionResult.Connection.IsRemoteApp(connection.RemoteAppName);
            }

            return false;
        }

        /// <summary>
        /// Matches on ID and GroupMain, and returns the embedded flag of the first watcher that
        /// matches.
        /// </summary>
        public static bool IsOpenedEmbedded(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            foreach (ConnectionWatcher watcher in OpenedConnectionManager.connectionWatchers)
            {
                if (watcher.ConnectionResult.Connection.ID != connection.ID)
                    continue;

                if (watcher.ConnectionResult.Connection.GroupMain != connection.GroupMain)
                    continue;

                return watcher.ConnectionResult.IsOpenedEmbedded;
            }

            return false;
        }

        /// <summary>
        /// Writes a close entry only when the connection type's log mode is eventSubmit. Embedded
        /// results ask for the embedded mode and all other results ask for the external mode. Null
        /// watchers and watchers without a result are skipped.
        /// </summary>
        public static void LogDisconnection(ConnectionWatcher connectionWatcher, string comment)
        {
            if (connectionWatcher == null)
            {
                return;
            }

            var connectionResult = connectionWatcher.ConnectionResult;
            if (connectionResult != null)
            {
                Connection connection = connectionWatcher.ConnectionResult.Connection;

                ConnectionLogCloseMode closeMode;
                if (connectionWatcher.ConnectionResult is EmbeddedConnectionResult)
                {
                    closeMode = ConnectionTypeManager.SupportLogCloseEmbedded(connectionWatcher.ConnectionResult.ConnectionType, connectionWatcher.ConnectionResult.ConnectionSubType);
                }
                else
                {
                    closeMode = ConnectionTypeManager.SupportLogCloseExternal(connectionWatcher.ConnectionResult.ConnectionType, connectionWatcher.ConnectionResult.ConnectionSubType);
                }
                if (closeMode == ConnectionLogCloseMode.eventSubmit)
                {
                    LogManager.LogConnectionClosed(new LogConnectionClosedInfo(connectionWatcher.ConnectionResult.ID.ToString(), connectionWatcher.ConnectionResult.DataSourceID.ToString(), connection.RepositoryID, connection, comment, connectionWatcher.ConnectionResult.HasSessionRecording, connectionWatcher.ConnectionResult.ActiveTime), false);
                }
            }
        }

        /// <summary>
        /// The sweep runs synchronously so that sessions already closed get their full cleanup. Its
        /// finally block turns the timer back on if watchers remain, which is why the timer is
        /// disabled a second time afterwards.
        /// </summary>
        public static void Terminate()
        {
            updateTimer.Enabled = false;
            UpdateOpenedConnections();
            updateTimer.Enabled = false;
            lock (connectionWatchersLock)
            foreach (ConnectionWatcher connectionWatcher in OpenedConnectionManager.connectionWatchers)
            {
                // GetCloseComment returns null on every path, so the comment passed on here is
                // null.
                string outComment = null;
                if (connectionWatcher.ConnectionResult != null
                    && connectionWatcher.ConnectionResult.Connection != null)
                {
                    outComment = GetCloseComment(connectionWatcher.ConnectionResult.Connection, connectionWatcher.StartDate);
                }

                LogDisconnection(connectionWatcher, outComment);
            }

            // Clearing the list leaves the timer off and the session ID map unchanged.
            lock (connectionWatchersLock)
            {
                connectionWatchers.Clear();
            }
        }

        /// <summary>
        /// Copies the group, main group and name onto the tracked connection of the first equal
        /// watcher. Later lookups that match on GroupMain, such as Focus and IsOpenedEmbedded, then
        /// use the new values.
        /// </summary>
        public static void UpdateConnectionInfo(Connection connection)
        {
            foreach (ConnectionWatcher watcher in OpenedConnectionManager.connectionWatchers)
            {
                if (!ConnectionManager.AreEquals(watcher.ConnectionResult.Connection, connection))
                    continue;

                watcher.ConnectionResult.Connection.Group = connection.Group;
                watcher.ConnectionResult.Connection.GroupMain = connection.GroupMain;
                watcher.ConnectionResult.Connection.Name = connection.Name;
                return;
            }
        }

        public static void UpdateOpenedConnections()
        {
            // Turning the timer off first stops new ticks from being scheduled while the sweep
            // runs, and the sweep can block on a confirmation prompt.
            updateTimer.Enabled = false;
            try
            {
                lock (connectionWatchersLock)
                {

                    // Works on a copy, read from the end, so removing items from the live list
                    // does not shift the positions still to be visited.
                    ConnectionWatcher[] tempCW = connectionWatchers.ToArray();
                    for (int i = tempCW.Length - 1; i >= 0; i--)
                    {
                        if (tempCW.Length < i)
                        {
                            return;
                        }

                        ConnectionWatcher connectionWatcher = tempCW[i];
                        if (connectionWatcher == null)
                        {
                            connectionWatchers.Remove(null);
                        }
                        else
                        {
                            ConnectionResult connectionResult = connectionWatcher.ConnectionResult;
                            if (connectionResult != null)
                            {
                                // Results that are still open are left untouched until a later
                                // tick.
                                if (connectionResult.IsClosed)
                                {
                                    if (connectionWatchers.Contains(connectionWatcher))
                                    {
                                        connectionWatchers.Remove(connectionWatcher);
                                    }

                                    Connection connection = connectionResult.Connection;
                                    // Jumped results are not logged, and neither are results that
                                    // already carry a close comment, so a disconnection is not
                                    // logged twice.
                                    if (!(connectionResult is JumpedConnectionResult))
                                    {
                                        if (!connectionResult.HasCloseComment)
                                        {
                                            string outComment = GetCloseComment(connection, connectionWatcher.StartDate);
                                            LogDisconnection(connectionWatcher, outComment);
                                        }
                                    }

                                    // VPN handling applies only when this watcher's VPN was
                                    // actually opened.
                                    VpnResult vpnResult = connectionWatcher.VpnResult;
                                    if (vpnResult != null)
                                    {
                                        if (vpnResult.Opened)
                                        {
                                            bool usedByOtherConnection = false;
                                            // These diagnostics run only at the DuringConnect
                                            // debug level. Reading HasExited can throw, so any
                                            // error there is swallowed to keep the sweep going.
                                            if (OptionManager.Options.IsDebugLevel(DebugLevel.DuringConnect))
                                            {
                                                LogManager.LogDebug("Connection to close : " + connectionResult.GetType().Name, DebugLevel.DuringConnect);
                                                LogManager.LogDebug("Connection.IsClosed : " + connectionResult.IsClosed, DebugLevel.DuringConnect);

                                                if (connectionResult.Process == null)
                                                {
                                                    LogManager.LogDebug("Connection.Process.HasExited : null.", DebugLevel.DuringConnect);
                                                    LogManager.LogDebug("No opened connection is using the Vpn", DebugLevel.DuringConnect);
                                                }
                                                else
                                                {
                                                    LogManager.LogDebug("Connection.Process for vpn closing", DebugLevel.DuringConnect);
                                                    try
                                                    {
                                                        LogManager.LogDebug("Connection.Process.HasExited : " + connectionResult.Process.HasExited, DebugLevel.DuringConnect);
                                                    }
                                                    catch { }
                                                }

                                                LogManager.LogDebug("Connection que se esta verificando : " + new StackTrace()?.ToString(), DebugLevel.DuringConnect);
                                            }

                                            VPNConnection vpnConnection = null;
                                            if (connection != null)
                                            {
                                                vpnConnection = connection.VPN;
                                            }

                                            // In prompt mode the user is asked, and a yes closes
                                            // the VPN without force. In modes handled by neither
                                            // this line nor the next branch, confirmCloseVPN stays
                                            // false and the VPN is left open here.
                                            bool confirmCloseVPN = vpnConnection != null && vpnConnection.CloseMode == VPNConnectionCloseMode.prompt && UIService.ShowConfirmationMessage(string.Format(MsgResources.ConfirmCloseVPN, vpnResult.Name), false, MessageBoxIcon.Asterisk);
                                            bool force = false;
                                            // In this mode the user is asked only when no other
                                            // open session uses the same VPN group. The closing
                                            // session is already out of the list and its result is
                                            // closed, so the snapshot leaves it out. Re-entering
                                            // the lock from inside OpenedConnections does not
                                            // deadlock, because C# lock allows the same thread
                                            // back in. For example, if session B is open and a
                                            // parent group of B sets its own VPN with this
                                            // VPNGroupName, usedByOtherConnection becomes true and
                                            // the VPN stays up.
                                            if (vpnConnection != null && vpnConnection.CloseMode == VPNConnectionCloseMode.close_if_no_other_connections_are_open)
                                            {
                                                confirmCloseVPN = false;
                                                var pOC = OpenedConnectionManager.OpenedConnections;
                                                for (var k = 0; k < pOC.Length; k++)
                                                {
                                                    var openedConnection = pOC[k];
                                                    if (openedConnection == null)
                                                        continue;

                                                    // A connection with its own VPN setting is compared
                                                    // directly. A connection that inherits is checked
                                                    // against its inherited groups, nearest last in the
                                                    // array, scanned from the end.
                                                    if (openedConnection.VPN.Mode != VPNMode.Inherit)
                                                    {
                                                        if (openedConnection.VPN.VPNGroupName != vpnConnection.VPNGroupName)
                                                            continue;

                                                        usedByOtherConnection = true;
                                                        break;
                                                    }

                                                    Connection[] inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(openedConnection, true, false);
                                                    for (int j = inheritedGroups.Length - 1; j > -1; j -= 1)
                                                    {
                                                        Connection connection2 = inheritedGroups[j];
                                                        if (connection2 != null && connection2.VPN.Mode != VPNMode.Inherit && connection2.VPN.VPNGroupName == vpnConnection.VPNGroupName)
                                                        {
                                                            usedByOtherConnection = true;
                                                            break;
                                                        }
                                                    }
                                                }

                                                if (!usedByOtherConnection)
                                                {
                                                    confirmCloseVPN = UIService.ShowConfirmationMessage(string.Format(MsgResources.ConfirmCloseVPN, vpnResult.Name), false, MessageBoxIcon.Asterisk);
                                                }

                                                // Once the user agrees in this mode, the VPN is
                                                // closed with force.
                                                if (confirmCloseVPN)
                                                {
                                                    force = true;
                                                }
                                            }

                                            if (confirmCloseVPN)
                                            {
                                                VPNManager.CloseVPN(vpnResult.VPNConnection, force);
                                            }
                                        }
                                    }

                                    // The main form marks the connection disconnected only if no
                                    // other watcher still holds an equal connection, and then
                                    // refreshes its control states.
                                    if (connectionResult != null)
                                    {
                                        if (UIService.FrmMain != null)
                                        {
                                            if (connection != null)
                                            {
                                                if (!IsOpened(connection))
                                                {
                                                    UIService.FrmMain.UpdateDisconnectedConnection(connection.ID, connection.GroupMain, connection.RemoteAppName);
                                                }
                                            }

                                            UIService.FrmMain.SetControlStates();
                                        }

                                        // Post-close handling runs only for sessions that were not
                                        // opened embedded.
                                        if (!connectionResult.IsOpenedEmbedded)
                                        {
                                            ConnectionTypeManager.AfterClose(connectionResult);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Also runs when the sweep exits early. The timer stays off once the list is
                // empty, until AddOpenedConnection turns it back on.
                updateTimer.Enabled = connectionWatchers.Count > 0;
            }
        }

        /// <summary>
        /// Each tick runs a full sweep, and the sweep itself decides whether the timer stays
        /// enabled.
        /// </summary>
        private static void UpdateTimer_Elapsed(object sender, EventArgs e)
        {
            UpdateOpenedConnections();
        }

        /// <summary>
        /// Returns null for a null connection, and also for every other connection, whether or not
        /// CloseCommentPrompt is set.
        /// </summary>
        private static string GetCloseComment(Connection connection, DateTime startDate)
        {
            if (connection == null)
            {
                return null;
            }

            if (connection.Events.CloseCommentPrompt)
            {
            }

            return null;
        }
    }
}
