/*
 * Keeps a static registry of VPN type descriptors and the openers they create, and routes every
 * open and close request to the first opener whose application and subtype match. OpenVPN prepares
 * credentials and an optional dynamic port, opens the VPN, and then, only on a ready result, may
 * go offline, record the VPN group, wait for the link, and start an auto-close timer. Connections
 * that share a VPN group name share one group entry whose reference count grows with each holder.
 * CloseVPN lowers that count and only reaches the opener when the last holder closes or the close
 * is forced. The auto-close timers live in a shared list and call back into CloseVPN, which
 * releases them after a successful close.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class VPNManager
    {
        #region Fields

        /// <summary>
        /// Kept in registration order. Find returns the first match, so a later descriptor with the
        /// same application and subtype as an earlier one is never returned by a lookup.
        /// </summary>
        private static readonly System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor> vpnTypeDescriptors;

        /// <summary>
        /// Holds only the openers that descriptors actually created, so it can be shorter than the
        /// descriptor list. FindOpener searches it in the same first-match order.
        /// </summary>
        private static readonly System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener> vpnOpeners;

        /// <summary>
        /// One entry per opened connection whose CloseConnectionAfterTime is above zero. Entries
        /// are removed and released either when CloseVPN succeeds for that connection or when the
        /// user cancels the auto-close prompt.
        /// </summary>
        private static readonly System.Collections.Generic.List<VPNAutoCloseTimer> autoCloseTimers;

        /// <summary>
        /// One entry per VPN group name that is currently open. Its ReferenceCount is the number of
        /// connections holding the shared VPN, and CloseVPN removes the entry when the last holder
        /// closes.
        /// </summary>
        private static readonly System.Collections.Generic.List<VPNGroupInfo> groupInfos;

        /// <summary>
        /// Nesting depth for BeginUpdate/EndUpdate calls. EndUpdate keeps it from going below zero.
        /// </summary>
        private static int updateCount;

        #endregion

        #region Static Constructors

        /// <summary>
        /// Both lists must exist before the first Register call, because Register appends to both
        /// of them. The order of the calls below sets the order of Descriptors and the lookup
        /// precedence for any duplicate application and subtype pair.
        /// </summary>
        static VPNManager()
        {
            vpnTypeDescriptors = new System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor>();
            vpnOpeners = new System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener>();
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNClientVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.RDM_GatewayVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.InShellVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.ScriptVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNLinuxClientVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.LocalScriptVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.WebConsoleVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.SSHJumpHostVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.ExistingGatewayVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.SSHNativeVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.SonicWallVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.CustomVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.ExistingSSHVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.ExistingSessionVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.CiscoVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.MicrosoftVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.AppleVPNTypeDescriptor());
            Register(new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.JumpHostVPNTypeDescriptor());
            autoCloseTimers = new System.Collections.Generic.List<VPNAutoCloseTimer>();
            groupInfos = new System.Collections.Generic.List<VPNGroupInfo>();
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// Returns a new array on every read, so callers can reorder or drop items without touching
        /// the registry.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor[] Descriptors
        {
            get
            {
                return vpnTypeDescriptors.ToArray();
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Lets a connection join a group VPN that is already open. It increments the group's
        /// reference count and hands back the stored VpnResult instead of opening again. It returns
        /// null for a null connection, an empty group name, or a group that is not open, and the
        /// caller then has to open the VPN itself. Each non-null return adds a holder, so it must
        /// be matched by one CloseVPN.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.VpnResult AddVPNGroupInfoAfterPing(
                Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if ((connection == null) || (string.IsNullOrEmpty(connection.VPN.VPNGroupName)))
            {
                return null;
            }

            VPNGroupInfo groupInfo = FindGroupInfo(connection.VPN.VPNGroupName);

            if (groupInfo != null)
            {
                groupInfo.ReferenceCount++;

                return groupInfo.VpnResult;
            }

            return null;
        }

        /// <summary>
        /// Walks the groups in the order GetInheritedGroups returns them and takes the VPN settings
        /// of the first one whose mode is not Inherit, using that group's Clone(). If every group
        /// inherits, or there are no groups, the connection is left unchanged.
        /// </summary>
        public static void ApplyInheritedVPN(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            Daldevel.RemoteDesktopManager.Business.Connection[] inheritedGroups =
                    Daldevel.RemoteDesktopManager.Managers.GroupConnectionTypeManager
                            .GetInheritedGroups(connection, true, false);

            foreach (Daldevel.RemoteDesktopManager.Business.Connection inherit in inheritedGroups)
            {
                if (inherit.VPN.Mode != Daldevel.RemoteDesktopManager.VPNMode.Inherit)
                {
                    connection.VPN = inherit.VPN.Clone();

                    break;
                }
            }
        }

        /// <summary>
        /// Calls may nest; each one must be paired with an EndUpdate.
        /// </summary>
        public static void BeginUpdate()
        {
            updateCount++;
        }

        /// <summary>
        /// Group handling comes first. With no group entry and no force, it returns true without
        /// closing, because nothing is tracked as open. With more than one holder and no force, it
        /// only drops the count. For example, three connections in group "A" give a count of 3, so
        /// the first two closes bring it to 2 and then 1, and the third close removes the entry and
        /// reaches the opener. With forceClose the count is ignored, and one call closes the shared
        /// VPN for every holder.
        /// </summary>
        public static bool CloseVPN(
                Daldevel.RemoteDesktopManager.Business.Connection connection,
                bool forceClose = false)
        {
            if (connection == null)
            {
                return false;
            }

            Daldevel.RemoteDesktopManager.Business.VPNConnection vpn = connection.VPN;

            if (!string.IsNullOrEmpty(vpn.VPNGroupName))
            {
                VPNGroupInfo groupInfo = FindGroupInfo(vpn.VPNGroupName);

                if ((groupInfo == null) && (!forceClose))
                {
                    return true;
                }

                if ((groupInfo != null) && (groupInfo.ReferenceCount > 1) && (!forceClose))
                {
                    groupInfo.ReferenceCount--;

                    return true;
                }

                // Reached when this is the last holder or the close is forced. List.Remove with a
                // null entry just returns false.
                groupInfos.Remove(groupInfo);
            }

            Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener opener =
                    FindOpener(vpn.Application, vpn.ApplicationSubType);

            // A missing opener returns false even though the group entry above may already have
            // been removed.
            if (opener == null)
            {
                return false;
            }

            ValidateLicense(connection);

            // Returns the opener's result, and the logging, timer cleanup and notification below
            // only happen when it is true.
            bool closed = opener.Close(vpn.VPNName, connection);

            if (closed)
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogVPNClosed(connection, connection);

                // Iterates from the end so that removing an entry does not shift the items still
                // to visit. Every timer whose connection ID matches is released, not just the
                // first one.
                int index = autoCloseTimers.Count - 1;

                while (index >= 0)
                {
                    VPNAutoCloseTimer timer = autoCloseTimers[index];

                    if (timer.Connection.ID == connection.ID)
                    {
                        autoCloseTimers.Remove(timer);

                        timer.Release();
                    }

                    index -= 1;
                }

                OnVPNClosed(connection);
            }

            return closed;
        }

        /// <summary>
        /// Closes using the application, subtype and name stored in the result rather than the
        /// connection's current settings. Unlike the other overload, it looks up the opener before
        /// the group check and has no force option, so a group with several holders is only
        /// decremented. When the result has no VPNConnection, the group and timer steps are
        /// skipped.
        /// </summary>
        public static bool CloseVPN(Daldevel.RemoteDesktopManager.Business.VpnResult vpnResult)
        {
            Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener opener =
                    FindOpener(vpnResult.Application, vpnResult.ApplicationSubType);

            if (opener == null)
            {
                return false;
            }

            Daldevel.RemoteDesktopManager.Business.Connection vpnConnection = vpnResult.VPNConnection;

            if (vpnConnection != null)
            {
                if (!string.IsNullOrEmpty(vpnConnection.VPN.VPNGroupName))
                {
                    VPNGroupInfo groupInfo = FindGroupInfo(vpnConnection.VPN.VPNGroupName);

                    if (groupInfo == null)
                    {
                        return true;
                    }

                    if (groupInfo.ReferenceCount > 1)
                    {
                        groupInfo.ReferenceCount--;

                        return true;
                    }

                    groupInfos.Remove(groupInfo);
                }
            }

            ValidateLicense(vpnConnection);

            bool closed = opener.Close(vpnResult.Name, vpnConnection);

            if (closed)
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogVPNClosed(vpnResult.Owner, vpnConnection);

                int index = autoCloseTimers.Count - 1;

                while (index >= 0)
                {
                    VPNAutoCloseTimer timer = autoCloseTimers[index];

                    // Timers are matched against the result's Owner ID, and only when a
                    // VPNConnection is present.
                    if (vpnConnection != null)
                    {
                        if (timer.Connection.ID == vpnResult.Owner.ID)
                        {
                            autoCloseTimers.Remove(timer);

                            timer.Release();
                        }
                    }

                    index -= 1;
                }

                // Going back online is tied to a successful close while offline, and only when the
                // VPN settings ask for it.
                if (Daldevel.RemoteDesktopManager.Managers.OfflineManager.IsOffline)
                {
                    if ((vpnConnection != null) && (vpnConnection.VPN.GoOnlineOnDisconnect))
                    {
                        Daldevel.RemoteDesktopManager.Managers.OfflineManager.GoOnline();
                    }
                }
            }

            // Runs whether or not the close succeeded, and may receive a null connection.
            OnVPNClosed(vpnConnection);

            return closed;
        }

        /// <summary>
        /// Clamps at zero, so an unmatched EndUpdate cannot leave the counter negative. For
        /// example, 0 becomes -1 and is reset to 0.
        /// </summary>
        public static void EndUpdate()
        {
            updateCount--;

            if (updateCount < 1)
            {
                updateCount = 0;
            }
        }

        /// <summary>
        /// Linear search in registration order. Both subtypes go through NullToEmpty and are then
        /// compared with string ==, which is an ordinal, case-sensitive comparison.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor Find(
                Daldevel.RemoteDesktopManager.VPNApplication vpnApplication,
                string applicationSubType)
        {
            foreach (Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor in vpnTypeDescriptors)
            {
                if ((descriptor.Application == vpnApplication)
                        && (Daldevel.Utils.StringUtils.NullToEmpty(descriptor.ApplicationSubType) ==
                                Daldevel.Utils.StringUtils.NullToEmpty(applicationSubType)))
                {
                    return descriptor;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the distinct non-empty group names in the order they are first seen, compared
        /// case-sensitively. For example, A, "", B, A gives [A, B]. A null or empty input array
        /// yields an empty array, not null.
        /// </summary>
        public static string[] GetAllVPNGroupName(Daldevel.RemoteDesktopManager.Business.Connection[] connections)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connections))
            {
                return new string[0];
            }

            System.Collections.Generic.List<string> groupNames = new System.Collections.Generic.List<string>();

            foreach (Daldevel.RemoteDesktopManager.Business.Connection current in connections)
            {
                string groupName = current.VPN.VPNGroupName;

                if ((!string.IsNullOrEmpty(groupName)) && (!groupNames.Exists(name => name == groupName)))
                {
                    groupNames.Add(groupName);
                }
            }

            return groupNames.ToArray();
        }

        /// <summary>
        /// Concatenates every descriptor's opened connections in registration order. A descriptor
        /// that returns null or an empty array contributes nothing.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.OpenedConnection[] GetOpenedConnections()
        {
            System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.OpenedConnection> openedConnections =
                    new System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.OpenedConnection>();

            foreach (Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor in vpnTypeDescriptors)
            {
                Daldevel.RemoteDesktopManager.Business.OpenedConnection[] descriptorConnections = descriptor.GetOpenedConnections();

                if (!Daldevel.Utils.ArrayUtils.IsNullOrEmpty(descriptorConnections))
                {
                    openedConnections.AddRange(descriptorConnections);
                }
            }

            return openedConnections.ToArray();
        }

        /// <summary>
        /// A type counts as excluded if either the global options or the current data source
        /// settings exclude its TypeID. When there are no data source settings, only the options
        /// decide.
        /// </summary>
        public static bool IsExcludedType(
                Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor)
        {
            if (Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.IsExludedType(descriptor.TypeID))
            {
                return true;
            }

            if ((Daldevel.RemoteDesktopManager.Managers.DataSourceManager.DataSourceSettings != null) &&
                    (Daldevel.RemoteDesktopManager.Managers.DataSourceManager.DataSourceSettings.IsExludedType(descriptor.TypeID)))
            {
                return true;
            }

            return false;
        }

        public static bool IsLinkableVPN(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            return ConnectionTypeManager.SupportLinkableVPN(connection);
        }

        /// <summary>
        /// The connection is not null-checked. A VPN application and subtype with no registered
        /// descriptor reports false.
        /// </summary>
        public static bool IsOpened(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor type =
                    Daldevel.RemoteDesktopManager.Managers.VPNManager.Find(
                            connection.VPN.Application,
                            connection.VPN.ApplicationSubType);

            if (type == null)
            {
                return false;
            }

            return type.IsOpened(connection);
        }

        /// <summary>
        /// Uses the same lookup as Find. An unregistered application and subtype are unsupported,
        /// and otherwise SupportService decides.
        /// </summary>
        public static bool IsSupported(Daldevel.RemoteDesktopManager.Business.VPNConnection connection)
        {
            Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor type =
                    Daldevel.RemoteDesktopManager.Managers.VPNManager.Find(
                            connection.Application,
                            connection.ApplicationSubType);

            if (type == null)
            {
                return false;
            }

            return Daldevel.RemoteDesktopManager.Kernel.SupportService.IsSupported(type);
        }

        /// <summary>
        /// Same rule as the VPNConnection overload, but it takes the application and subtype
        /// directly.
        /// </summary>
        public static bool IsSupported(
                Daldevel.RemoteDesktopManager.VPNApplication type,
                string subType)
        {
            Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor =
                    Daldevel.RemoteDesktopManager.Managers.VPNManager.Find(type, subType);

            if (descriptor == null)
            {
                return false;
            }

            return Daldevel.RemoteDesktopManager.Kernel.SupportService.IsSupported(descriptor);
        }

        /// <summary>
        /// The order matters. Credentials and the dynamic port are applied before opener.Open, so
        /// the opener sees both. Everything after the ready check, meaning offline mode, logging,
        /// the group entry, the wait and the auto-close timer, is skipped when the open fails, and
        /// the failing result is returned without DynamicPort or ForceLocalhost being set. There is
        /// no check here for an already open group, so opening into an existing group only raises
        /// its count and keeps the first result.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.VpnResult OpenVPN(
                Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            Daldevel.RemoteDesktopManager.Business.VPNConnection vpn = connection.VPN;

            Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener opener =
                    Daldevel.RemoteDesktopManager.Managers.VPNManager.FindOpener(vpn.Application, vpn.ApplicationSubType);

            if (opener == null)
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                        "OpenVPN : No opener.",
                        Daldevel.RemoteDesktopManager.DebugLevel.Low);

                return null;
            }

            Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                    "OpenVPN : Get credentials for connection and subconnections.",
                    Daldevel.RemoteDesktopManager.DebugLevel.Low);

            CredentialTypeManager.PrepareCredentials(
                    connection,
                    connection.VPN.VPNCredentialConnectionID,
                    Daldevel.RemoteDesktopManager.CredentialRepositoryDestination.VPN,
                    connection.VPN.PrivateVaultSearchString);

            Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                    "OpenVPN : Open",
                    Daldevel.RemoteDesktopManager.DebugLevel.Low);

            // Starts as False. ApplyDynamicPort can only raise it to True.
            Daldevel.RemoteDesktopManager.DefaultBoolean forceLocalhost = Daldevel.RemoteDesktopManager.DefaultBoolean.False;

            // -1 means no dynamic port was assigned, and that value is copied into the result
            // further down.
            int openedPort =
                    Daldevel.RemoteDesktopManager.Managers.VPNManager.ApplyDynamicPort(connection, vpn, ref forceLocalhost);

            Daldevel.RemoteDesktopManager.Business.VpnResult result = opener.Open(connection);

            Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                    "OpenVPN : Opened result.",
                    Daldevel.RemoteDesktopManager.DebugLevel.Low);

            // A null result, one that did not open, or one that is not ready all count as failure.
            if ((result == null) || (!result.Opened) || (!result.Ready))
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                        "OpenVPN : Not done.",
                        Daldevel.RemoteDesktopManager.DebugLevel.Low);

                return result;
            }

            if (vpn.GoOfflineOnConnect)
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                        "OpenVPN : Go offline.",
                        Daldevel.RemoteDesktopManager.DebugLevel.Low);

                Daldevel.RemoteDesktopManager.Managers.OfflineManager.GoOffline(
                        Daldevel.RemoteDesktopManager.Managers.ConnectionManager.DataSource,
                        true);

                Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                        "OpenVPN : Gone offline.",
                        Daldevel.RemoteDesktopManager.DebugLevel.Low);
            }

            Daldevel.RemoteDesktopManager.Managers.LogManager.LogVPNOpened(connection);

            if (!string.IsNullOrEmpty(vpn.VPNGroupName))
            {
                // Creates the group entry with a count of 1, or adds a holder to an existing
                // entry.
                Daldevel.RemoteDesktopManager.Managers.VPNManager.AddVPNGroupInfo(connection, result);
            }

            Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                    "OpenVPN : end.",
                    Daldevel.RemoteDesktopManager.DebugLevel.Low);

            // Runs before the timer is created, so the auto-close countdown starts only after
            // WaitForVPN returns.
            Daldevel.RemoteDesktopManager.Managers.VPNManager.WaitForVPN(connection);

            // The value is in seconds, because the timer ticks once per 1000 ms and compares its
            // tick count against it.
            if (vpn.CloseConnectionAfterTime > 0)
            {
                VPNAutoCloseTimer autoCloseTimer = new VPNAutoCloseTimer(connection);

                Daldevel.RemoteDesktopManager.Managers.VPNManager.autoCloseTimers.Add(autoCloseTimer);

                autoCloseTimer.Start();
            }

            result.DynamicPort = openedPort;

            result.ForceLocalhost = forceLocalhost;

            Daldevel.RemoteDesktopManager.Managers.LogManager.LogDebug(
                    "OpenVPN : vpnResult.",
                    Daldevel.RemoteDesktopManager.DebugLevel.Low);

            return result;
        }

        /// <summary>
        /// Ignores a null add-on or one with an empty AddOnID. Add-on descriptors are appended
        /// after the built-in ones, so a built-in with the same application and subtype wins in
        /// Find and FindOpener.
        /// </summary>
        public static void RegisterAddOn(
                global::RemoteDesktopManager.AddOn.IVPNAddOn vpnAddOn,
                bool isAddOn)
        {
            if (vpnAddOn == null)
            {
                return;
            }

            if (vpnAddOn.AddOnID == System.Guid.Empty)
            {
                return;
            }

            Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.AddOnVPNTypeDescriptor descriptor =
                    new Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.AddOnVPNTypeDescriptor(vpnAddOn);
            
            descriptor.IsAddOn = isAddOn;
            
            Register(descriptor);
        }

        /// <summary>
        /// Converts milliseconds to whole seconds with integer division, so 7500 ms shows as 7.
        /// </summary>
        public static void ShowWaitVPN(int waitTime)
        {
            int time = waitTime / 1000;

            Daldevel.RemoteDesktopManager.Kernel.UIService.ShowWaitingForVPN(time);
        }

        /// <summary>
        /// An unknown application and subtype report false.
        /// </summary>
        public static bool SupportCredentials(
                Daldevel.RemoteDesktopManager.VPNApplication vpnApplication,
                string applicationSubType)
        {
            Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor type =
                    Daldevel.RemoteDesktopManager.Managers.VPNManager.Find(
                            vpnApplication,
                            applicationSubType);

            if (type == null)
            {
                return false;
            }

            return type.SupportCredentials;
        }

        /// <summary>
        /// Starts from the connection's own online-check parameters and overrides them from the VPN
        /// settings. A custom host replaces only the host. A custom port above zero replaces the
        /// port and also switches the method to Ping, while 0 keeps the connection's own port and
        /// method. The packet count always comes from the global option. A null connection returns
        /// null.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.IsOnlineParameter ToVPNIsOnlineParameter(
                Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            Daldevel.RemoteDesktopManager.Business.IsOnlineParameter result = connection.ToIsOnlineParameter();

            if (!string.IsNullOrEmpty(connection.VPN.PingCustomHost))
            {
                result.Host = connection.VPN.PingCustomHost;
            }

            if (connection.VPN.PingCustomPort > 0)
            {
                result.Port = connection.VPN.PingCustomPort;

                result.Method = Daldevel.RemoteDesktopManager.PingConnectionMethod.Ping;
            }
            

            result.PacketCount = Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.IsOnlineVPNPacketCount;

            return result;
        }

        /// <summary>
        /// Only called with a non-empty group name. A new entry starts at a count of 1 and keeps
        /// this result. For an existing entry only the count grows, and vpnResult is not stored, so
        /// later joiners receive the first opener's result.
        /// </summary>
        private static void AddVPNGroupInfo(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.Business.VpnResult vpnResult)
        {
            string value = connection.VPN.VPNGroupName;

            VPNGroupInfo info = FindGroupInfo(value);

            if (info == null)
            {
                info = new VPNGroupInfo(value, vpnResult);
                groupInfos.Add(info);
            }
            else
            {
                info.ReferenceCount++;
            }
        }

        private static void OnVPNClosed(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
        }

        /// <summary>
        /// Only the Fix and Default wait types wait here. Custom VPNs never wait, and
        /// ExistingSession/ExistingSSH skip the wait when their session ID is itself a VPN type.
        /// </summary>
        private static void WaitForVPN(Daldevel.RemoteDesktopManager.Business.Connection vpnOwner)
        {
            if (vpnOwner == null)
            {
                return;
            }

            Daldevel.RemoteDesktopManager.Business.VPNConnection connection = vpnOwner.VPN;

            if ((connection.VPNConnectionWaitType != Daldevel.RemoteDesktopManager.VPNConnectionWaitType.Fix)
                    && (connection.VPNConnectionWaitType !=
                            Daldevel.RemoteDesktopManager.VPNConnectionWaitType.Default))
            {
                return;
            }

            if (connection.Application == Daldevel.RemoteDesktopManager.VPNApplication.Custom)
            {
                return;
            }

            if ((connection.Application == Daldevel.RemoteDesktopManager.VPNApplication.ExistingSession)
                    || (connection.Application == Daldevel.RemoteDesktopManager.VPNApplication.ExistingSSH))
            {
                if (Daldevel.RemoteDesktopManager.Managers.ConnectionManager.IsVPNType(
                        connection.ExistingSessionID, true)) return;
            }

            // The time is in milliseconds: the global delay in seconds plus 500. The
            // per-connection wait then adds its own seconds when above zero, adds nothing when 0
            // or below -1, and uses the global existing-session wait when exactly -1. For example,
            // delay 2, wait -1 and a global value of 5 give 2000 + 500 + 5000 = 7500 ms.
            int time = OptionManager.Options.VPNOpenedDelay * 1000 + 500;

            if (connection.ExistingSessionWaitTime > -1)
            {
                if (connection.ExistingSessionWaitTime > 0)
                {
                    time += connection.ExistingSessionWaitTime * 1000;
                }
            }
            else if (connection.ExistingSessionWaitTime == -1)
            {
                if (OptionManager.Options.VPNExistingSessionWaitTime > 0)
                {
                    time +=
                            OptionManager.Options.VPNExistingSessionWaitTime *
                            1000;
                }
            }

            // Waits longer than one second show the waiting UI, which receives whole seconds.
            // Anything up to 1000 ms, such as the 500 ms minimum with zero delays, just sleeps.
            if (time > 1000)
            {
                Daldevel.RemoteDesktopManager.Managers.VPNManager.ShowWaitVPN(time);
            }
            else
            {
                Daldevel.RemoteDesktopManager.Kernel.UIService.Sleep(time);
            }
        }

        private static void ValidateLicense(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            _ = Daldevel.RemoteDesktopManager.Managers.RegistrationManager.IsEnterpriseEdition;
        }

        /// <summary>
        /// Same first-match rule and NullToEmpty subtype comparison as Find, but over the opener
        /// list.
        /// </summary>
        private static Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener FindOpener(
                Daldevel.RemoteDesktopManager.VPNApplication application, string applicationSubType)
        {
            foreach (Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener opener in vpnOpeners)
            {
                if ((opener.Application == application)
                        && (Daldevel.Utils.StringUtils.NullToEmpty(opener.ApplicationSubType) ==
                                Daldevel.Utils.StringUtils.NullToEmpty(applicationSubType)))
                {
                    return opener;
                }
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive match on the name. Returns the first entry found, or null when the
        /// group is not open.
        /// </summary>
        private static VPNGroupInfo FindGroupInfo(string groupName)
        {
            foreach (VPNGroupInfo info in groupInfos)
            {
                if (info.GroupName == groupName)
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the assigned port, or -1 when dynamic ports are off, no descriptor matches, the
        /// descriptor does not support them, or RandomPort returns 0 or less.
        /// </summary>
        private static int ApplyDynamicPort(
                Daldevel.RemoteDesktopManager.Business.Connection connection,
                Daldevel.RemoteDesktopManager.Business.VPNConnection vpn,
                ref Daldevel.RemoteDesktopManager.DefaultBoolean forceLocalhost)
        {
            if (!connection.VPN.UseDynamicPort)
            {
                return -1;
            }

            Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor = Find(vpn.Application, vpn.ApplicationSubType);

            if (descriptor != null)
            {
                if (descriptor.SupportDynamicPort)
                {
                    // Draws from 49152 to 65535, the dynamic/private port range.
                    int port = PortManager.RandomPort(49152, 65535, true, true, true, null);

                    if (port <= 0)
                    {
                        return -1;
                    }

                    // The VPN descriptor receives the port first. The connection's own host port
                    // is only updated when a connection type descriptor is found, but the port is
                    // returned either way.
                    descriptor.SetDynamicPort(connection, port);

                    Daldevel.RemoteDesktopManager.Business.ConnectionTypeDescriptor typeDescriptor =
                            ConnectionTypeManager.Find(connection);

                    if (typeDescriptor != null)
                    {
                        // The && binds tighter than ||. The VPN setting True forces localhost;
                        // Undefined defers to the global option; False never forces it. For
                        // example, Undefined with the option True gives True, while False with the
                        // option True leaves False.
                        if (vpn.ForceLocalhostWithDynamicPort == Daldevel.RemoteDesktopManager.DefaultBoolean.True ||
                            vpn.ForceLocalhostWithDynamicPort == Daldevel.RemoteDesktopManager.DefaultBoolean.Undefined &&
                            OptionManager.Options.ForceLocalhostWithDynamicPort == Daldevel.RemoteDesktopManager.DefaultBoolean.True)
                        {
                            forceLocalhost = Daldevel.RemoteDesktopManager.DefaultBoolean.True;
                        }

                        typeDescriptor.SetHostPort(connection, port);
                    }

                    return port;
                }
            }

            return -1;
        }

        /// <summary>
        /// Adds the descriptor without any duplicate check. The opener is stored only when
        /// CreateOpener returns one.
        /// </summary>
        private static void Register(Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor)
        {
            vpnTypeDescriptors.Add(descriptor);

            Daldevel.RemoteDesktopManager.Business.VPNOpeners.VPNOpener opener = descriptor.CreateOpener();

            if (opener != null)
            {
                vpnOpeners.Add(opener);
            }
        }
        #endregion

        #region Type VPNAutoCloseTimer

        /// <summary>
        /// Counts the seconds since a VPN opened using a one-second System.Timers.Timer. When the
        /// count reaches the connection's CloseConnectionAfterTime, it stops and asks the user
        /// whether to close. Its lifetime is owned by VPNManager.autoCloseTimers, and both CloseVPN
        /// and the Cancel answer remove the timer from that list before releasing it.
        /// </summary>
        private sealed class VPNAutoCloseTimer
        {
            #region Fields

            private System.Timers.Timer timer;

            private int elapsedSeconds;

            private Daldevel.RemoteDesktopManager.Business.Connection connection;

            #endregion

            #region Constructors

            /// <summary>
            /// The timer stays disabled until Start, so a timer that is built but not started never
            /// ticks.
            /// </summary>
            public VPNAutoCloseTimer(Daldevel.RemoteDesktopManager.Business.Connection connection)
            {
                timer = new System.Timers.Timer();
                timer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimerElapsed);

                Connection = connection;

                timer.Interval = 1000;

                timer.Enabled = false;
            }



            #endregion

            #region Properties

            public int ElapsedSeconds
            {
                get
                {
                    return elapsedSeconds;
                }
                set
                {
                    elapsedSeconds = value;
                }
            }

            public Daldevel.RemoteDesktopManager.Business.Connection Connection
            {
                get
                {
                    return connection;
                }

                private set
                {
                    connection = value;
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Disables and disposes the timer and clears both references. Start after Release
            /// returns at once because the timer is null.
            /// </summary>
            public void Release()
            {
                timer.Enabled = false;

                Connection = null;

                timer.Dispose();

                timer = null;
            }

            public void Start()
            {
                if (timer == null)
                {
                    return;
                }

                timer.Enabled = true;
            }

            /// <summary>
            /// Increments the count before comparing. With CloseConnectionAfterTime 3, ticks 1 and
            /// 2 return, and tick 3 fails 3 &gt; 3 and prompts, so the prompt comes about N seconds
            /// after Start.
            /// </summary>
            private void OnTimerElapsed(object sender, System.EventArgs e)
            {
                System.Console.WriteLine(ElapsedSeconds);

                ElapsedSeconds = ElapsedSeconds + 1;

                if (Connection.VPN.CloseConnectionAfterTime > ElapsedSeconds)
                {
                    return;
                }

                // Disabled while the dialog is open so that further ticks do not pile up behind
                // it.
                timer.Enabled = false;

                try
                {
                    System.Windows.Forms.DialogResult result =
                            Daldevel.RemoteDesktopManager.Kernel.UIService.ShowVPNAutocloseConfirmation(Connection);

                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.OK:

                            // Forced, so a shared group VPN closes for all holders. On success,
                            // CloseVPN's timer loop matches this timer's connection and removes
                            // and releases it.
                            Daldevel.RemoteDesktopManager.Managers.VPNManager.CloseVPN(Connection, true);

                            break;

                        case System.Windows.Forms.DialogResult.None:

                            // The countdown restarts from zero, giving another full
                            // CloseConnectionAfterTime period before the next prompt.
                            ElapsedSeconds = 0;

                            timer.Enabled = true;
                         
                            break;

                        case System.Windows.Forms.DialogResult.Cancel:

                            // Removed from the list before Release, which clears Connection, so
                            // CloseVPN never meets this timer again. Any other dialog result
                            // leaves the timer disabled but still listed until CloseVPN releases
                            // it.
                            Daldevel.RemoteDesktopManager.Managers.VPNManager.autoCloseTimers.Remove(this);

                            this.Release();

                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures in the prompt or the close are only logged, and the timer stays in
                    // whatever enabled state it had reached.
                    Daldevel.RemoteDesktopManager.Kernel.LogService.LogSilentError(ex);
                }
            }

            #endregion
        }

        #endregion

        #region Type VPNGroupInfo

        /// <summary>
        /// Pairs a VPN group name with the result of the open that created it and the number of
        /// connections currently holding it.
        /// </summary>
        private sealed class VPNGroupInfo
        {
            #region Fields

            private int referenceCount;

            private string groupName;

            private Daldevel.RemoteDesktopManager.Business.VpnResult vpnResult;

            #endregion

            #region Constructors

            public VPNGroupInfo(string groupName, Daldevel.RemoteDesktopManager.Business.VpnResult vpnResult)
            {
                GroupName = groupName;
                this.VpnResult = vpnResult;

                // The creating connection is the first holder.
                ReferenceCount = 1;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Changed directly by VPNManager. It goes up on each join and down on each non-final
            /// close, and the entry is removed once a close finds it at 1 or below.
            /// </summary>
            public int ReferenceCount
            {
                get
                {
                    return this.referenceCount;
                }
                set
                {
                    this.referenceCount = value;
                }
            }

            public string GroupName
            {
                get
                {
                    return this.groupName;
                }
                private set
                {
                    this.groupName = value;
                }
            }

            public Daldevel.RemoteDesktopManager.Business.VpnResult VpnResult
            {
                get
                {
                    return this.vpnResult;
                }
                private set
                {
                    this.vpnResult = value;
                }
            }

            #endregion
        }

        #endregion
    }
}
