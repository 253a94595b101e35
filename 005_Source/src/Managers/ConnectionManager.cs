/*
 * Holds connection-level helpers for a static, partial connection manager that work over shared
 * static state such as the connections cache, virtual group table, current data source and user
 * options. Lookups return group tabs, virtual group entries and exclusion decisions. Opening
 * several connections first asks for confirmation when the count passes a threshold, can turn Auto
 * mode into a Normal batch through MultiOpen, and then opens each entry with its own cloned
 * parameter and a pause between them. Logoff clears the loaded data source state and then
 * refreshes the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Webkit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Java.Lang;
using Exception = System.Exception;
using Math = System.Math;
using String = System.String;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Android.Runtime;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Hub.Interoperability;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.Protocols;
using Services.Android;
using Fragment = Android.Support.V4.App.Fragment;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        public static string[] GetGroupTabs()
        {
            // Collects the distinct non-empty GroupTab values in the order they first appear in
            // the cache; IndexOf uses ordinal, case-sensitive equality, so "Ops" and "ops" are
            // kept as two tabs.
            List<string> groupTabs = new List<string>();
            {
                var connections = ConnectionsCache;
                for (var i = 0; i < connections.Length; i++)
                {
                    var connection = connections[i];
                    if (!String.IsNullOrEmpty(connection.GroupTab) && groupTabs.IndexOf(connection.GroupTab) < 0)
                    {
                        groupTabs.Add(connection.GroupTab);
                    }
                }
            }

            return groupTabs.ToArray();
        }

        public static string GetId(object selectedItem)
        {
            // Returns null when the item is null or is not a Connection.
            return (selectedItem as Daldevel.RemoteDesktopManager.Business.Connection)?.ID.ToString();
        }

        public static string GetMessageOpenSession(Daldevel.RemoteDesktopManager.Business.Connection connection, out bool cancel)
        {
            cancel = false;

            if (connection?.Events?.OpenCommentPrompt is null)
                return null;

            return null;
        }

        public static string GetMessageOpenSessionFormBrowserExtension(Daldevel.RemoteDesktopManager.Business.Connection connection, out bool cancel)
        {
            cancel = false;

            return null;
        }

        public static Daldevel.RemoteDesktopManager.Business.Connection[] GetProcessedMultiGroups(
            IEnumerable<Daldevel.RemoteDesktopManager.Business.Connection> connectionList)
        {
            return GetProcessedMultiGroupsNew(connectionList);
        }

        public static Daldevel.RemoteDesktopManager.Business.Connection GetVirtualGroupConnection(string groupName)
        {
            // Lazily creates and caches one virtual group connection per name, so later calls with
            // the same name return the same stored instance.
            Daldevel.RemoteDesktopManager.Business.Connection
                conn = virtualGroupsByName.Get<string, Daldevel.RemoteDesktopManager.Business.Connection>(
                    groupName);

            if (conn is null)
            {
                conn = CreateVirtualGroupConnection(groupName);
                virtualGroupsByName.Set(groupName, conn);
            }

            return conn;
        }

        public static void InvokeConnectionChanged()
        {
            // Does nothing when there are no subscribers.
            if (CurrentConnectionChanged != null)
                CurrentConnectionChanged();
        }

        public static bool IsExcludedType(string typeID)
        {
            // Global options are checked first; data source settings count only when they have
            // been loaded.
            if (OptionManager.Options.IsExludedType(typeID))
                return true;
            else if (DataSourceManager.DataSourceSettings != null && DataSourceManager.DataSourceSettings.IsExludedType(typeID))
                return true;

            return false;
        }

        public static bool IsExcludedType(IConnectionTypeDescriptor descriptor)
        {
            if (OptionManager.Options.IsExludedType(descriptor.TypeID))
            {
                return true;
            }
            else if (descriptor.IsSupported == false)
            {
                return true;
            }
            else if (DataSourceManager.DataSourceSettings != null && DataSourceManager.DataSourceSettings.IsExludedType(descriptor.TypeID))
            {
                return true;
            }

            return false;
        }

        public static bool IsGroupAllowed(string group, List<Daldevel.RemoteDesktopManager.Business.Connection> badGroups)
        {
            // The trailing backslash makes the match stop at group boundaries: for group "A", a
            // bad entry at "A\" or "A\B\" blocks it, but one at "AB\" does not. A null Path is
            // compared as empty.
            string groupPath = group + @"\";
            if (badGroups.Any(c => String.Equals(c.Path ?? String.Empty, groupPath, StringComparison.OrdinalIgnoreCase)))
                return false;

            if (badGroups.Any(c => (c.Path ?? String.Empty).StartsWith(groupPath, StringComparison.OrdinalIgnoreCase)))
                return false;

            return true;
        }

        public static bool IsPuttyDefaultPort(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // A missing Putty block or port 0 means no port was set, so it counts as the default.
            if (connection.Putty == null || connection.Putty.Port == 0)
                return true;

            // Sub-modes 4 and 5 take 513 as their default, and sub-mode 1 takes 22. Any other
            // sub-mode with a nonzero port is not default.
            switch (connection.SubMode)
            {
                case 5:
                    if (connection.Putty.Port == 513) return true;
                    break;
                case 4:
                    if (connection.Putty.Port == 513) return true;
                    break;
                case 1:
                    if (connection.Putty.Port == 22) return true;
                    break;
            }

            return false;
        }

        public static bool IsVPNType(String connectionID, bool checkForTemplate = true)
        {
            return ConnectionDefinitionManager.IsVPNType(FindConnection(connectionID), checkForTemplate);
        }

        public static void LoadDataSourceSettingsFromOfflineIfNotYetLoaded(BaseConnectionDataSource dataSource)
        {
            // Replaces DataSourceSettings with the value OfflineManager returns for this data
            // source on every call.
            DataSourceSettings = OfflineManager.GetDataSourceSettings(dataSource);
        }

        public static void Logoff()
        {
            DataSource.Logoff(true);
            IsReady = false;
            loadedDataSourceID = null;
            // IsInLogOffState is true only while the view refreshes; the finally block clears it
            // even if RefreshView throws.
            IsInLogOffState = true;
            try
            {
                UIService.RefreshView(false);
            }
            finally
            {
                IsInLogOffState = false;
            }
        }

        public static Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenConnection(Daldevel.RemoteDesktopManager.Business.Connection connection, OpenConnectionMode mode)
        {
            // Opens with a fresh parameter in the given mode and no owning form.
            return OpenConnection(connection, new OpenConnectionParameter(mode), (IForm)null);
        }

        public static Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenConnections(Daldevel.RemoteDesktopManager.Business.Connection[] connectionList, OpenConnectionParameter parameter)
        {
            if (ArrayUtils.IsNullOrEmpty(connectionList))
                return null;

            // Asks for confirmation only when the caller allows the warning, the option is on and
            // the count is strictly above the limit; with a limit of 5, six connections prompt and
            // five do not.
            if (parameter.WarnOnMultipleOpen && OptionManager.Options.MultiOpenConnectionWarning && connectionList.Length > OptionManager.Options.MultiOpenConnectionWarningCount)
                if (!UIService.ShowConfirmationMessage(String.Format(MsgResources.ConfirmOpenMultiSessions, connectionList.Length)))
                    return null;

            ConnectionResult result = null;

            if (parameter.Mode == OpenConnectionMode.Auto)
            {
                // Auto mode lets MultiOpen choose the final list, and a null result cancels the
                // whole batch. The caller's parameter is changed to Normal, so later clones open
                // each entry directly.
                Daldevel.RemoteDesktopManager.Business.Connection[] cons = MultiOpen(connectionList);
                if (cons == null)
                    return null;
                parameter.Mode = OpenConnectionMode.Normal;
                connectionList = cons;
            }

            for (int i = 0; i < connectionList.Length; i++)
            {
                var con = connectionList[i];

                // Each connection gets its own clone, so changes made while opening one connection
                // do not carry over to the next.
                var p = parameter.Clone();
                result = OpenConnection(con, p, (IForm)null);

                if (connectionList.Length > 1)
                {
                    // The option is read in seconds and turned into milliseconds, so 3 gives 3000.
                    // With 0 a 200 ms pause is still used. The pause also follows the last entry
                    // when there is more than one.
                    var waitInterval = OptionManager.Options.BatchOpenWaitInterval * 1000;
                    if (waitInterval == 0)
                        waitInterval = 200;

                    UIService.Sleep(waitInterval);
                }

                System.Windows.Forms.Application.DoEvents();
            }
            // Only the result of the last connection opened is returned.
            return result;
        }

        public static Daldevel.RemoteDesktopManager.Business.Connection[] Prepare(Daldevel.RemoteDesktopManager.Business.Connection[] connectionList, bool applyCredentials, bool applyAlternateHost, bool applyVPN, bool applyOverrideCredentials)
        {
            List<Daldevel.RemoteDesktopManager.Business.Connection> list = new List<Daldevel.RemoteDesktopManager.Business.Connection>();
            for (var i = 0; i < connectionList.Length; i++)
            {
                // Each entry is prepared the same way, with the fifth flag fixed to true and
                // credentials resolved in Login mode. The output keeps the input's order and
                // length.
                var con = Prepare(connectionList[i], applyCredentials, applyAlternateHost, applyVPN, true, applyOverrideCredentials,
                    CredentialResolveMode.Login);
                list.Add(con);
            }
            return list.ToArray();
        }
    }
}
