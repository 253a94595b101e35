/*
 * Loads, saves, filters and resolves connections for the static connection manager. When a data
 * source delivers its connections, the fill callback first runs pending tree cleanup. It then
 * clears the offline cache, shared templates and root connection, and re-adds each usable
 * connection while the global Connection.IsLoading flag is set. Saving goes through the
 * connection's data source and logs a result derived from the save outcome. Security filtering
 * removes denied secure groups and their children first, then checks each remaining connection
 * against the user's group IDs; administrators bypass both passes.
 */
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        #region Extra

        /// <summary>
        /// Runs the queued cleanup from UserSettings.ConnectionTree.Cleanup and then asks for a
        /// vault list repaint, all inside a profiling stopwatch scope.
        /// </summary>
        private static void Finalize(bool fetchSecurityInfo = true)
        {
            using (var d = DebugStopwatchManager.Create(nameof(ConnectionManager) + '.' + nameof(Finalize), MainFormHelper.IsProfilerTraceEnabled, MainFormHelper.ProfilerLevel))
            {
                // When false, only the per-connection cleanup list is skipped; entry cleanup and
                // the repaint request still run.
                if (fetchSecurityInfo == true)
                {
                    UserSettings.ConnectionTree.Cleanup.ApplyConnection.ForEach(c => c.Cleanup.Connection());
                }

                UserSettings.ConnectionTree.Cleanup.ApplyEntry();

                RequestVaultListNeedRepaint();
            }
        }

        private static void SaveConnection(Connection connection, Connection originalConnection, BaseConnectionDataSource dataSourceBeforeGroupsGenericInheritanceChange)
        {
            if (connection == null)
                return;

            // A missing data source is logged and then looked up by the connection's DataSourceID;
            // ApplyGroupsGenericInheritanceChange below is called even if that lookup also returns
            // null.
            if (dataSourceBeforeGroupsGenericInheritanceChange == null)
            {
                LogManager.LogSilentError($"Failed to retrieve data source ID during connection saving: '{connection.DataSourceID}'");
                dataSourceBeforeGroupsGenericInheritanceChange = DataSourceManager.FindDataSource(connection.DataSourceID);
            }

            ApplyGroupsGenericInheritanceChange(dataSourceBeforeGroupsGenericInheritanceChange, connection);

            if (dataSourceBeforeGroupsGenericInheritanceChange != null)
            {
                // PermissionChanged is only true while the save and its logging run, because it is
                // reset to false right after logging.
                connection.PermissionChanged = HasSecurityPrivilegeChanged(connection, originalConnection);

                var result = SaveConnectionLogResult.None;

                // A child connection is saved through its parent, so the parent is the object the
                // data source receives.
                var saveSucceeded = dataSourceBeforeGroupsGenericInheritanceChange.SaveConnection((connection.IsChild ? connection.Parent : connection));
                // A null outcome leaves the result at None, which is still logged; false maps to
                // Added, and true maps to SuccessDirectorySecurity or Success depending on whether
                // directory security changed.
                if (saveSucceeded != null)
                {
                    if (!saveSucceeded.Value)
                    {
                        result = SaveConnectionLogResult.Added;
                    }
                    else if (HasDirectorySecurityChanged(connection, originalConnection))
                    {
                        result = SaveConnectionLogResult.SuccessDirectorySecurity;
                    }
                    else
                    {
                        result = SaveConnectionLogResult.Success;
                    }
                }

                LogManagerSaveConnectionResult(result, connection);

                connection.PermissionChanged = false;
            }
        }

        /// <summary>
        /// Stores the embedded data as a private attachment of the connection, first deleting any
        /// existing embedded attachment with the same subtype. It returns false only for a null
        /// connection or null info; it returns true even when no data source was found and nothing
        /// was saved.
        /// </summary>
        private static bool LogAttachment(Connection connection, global::RemoteDesktopManager.AddOn.EmbeddedDataInfo embeddedDataInfo, BaseConnectionDataSource dataSource)
        {
            if (connection == null)
                return false;

            if (embeddedDataInfo == null)
                return false;

            if (dataSource == null)
            {
                LogManager.LogSilentError($"Failed to retrieve data source ID during connection saving: '{connection.DataSourceID}'");
                dataSource = DataSourceManager.FindDataSource(connection.DataSourceID);
            }

            // Existing attachments are matched by the connection ID in string form together with
            // the subtype.
            var existingAttachment = AttachmentManager.GetEmbeddedAttachment((connection.ID.ToString()), embeddedDataInfo.SubType);

            if (existingAttachment != null && dataSource != null)
            {
                dataSource.Attachment.DeleteAttachment(existingAttachment);
            }

            var attachment = new Business.AttachmentItem();

            string path;
            string filePath;

            attachment.IsPrivate = true;
            filePath = string.Empty;

            // With no path but in-memory bytes, the data is written to a fixed temp file named
            // "tempFile" and the attachment gets an empty Filename; otherwise the given path is
            // used and its file name is kept.
            if (string.IsNullOrEmpty(embeddedDataInfo.Path) && embeddedDataInfo.Data != null)
            {
                filePath = Daldevel.Utils.FileUtils.Combine(FileManager.TempDirectory, "tempFile");
                System.IO.File.WriteAllBytes(filePath, embeddedDataInfo.Data);
                path = filePath;
                attachment.Filename = string.Empty;
            }
            else
            {
                path = embeddedDataInfo.Path;
                attachment.Filename = System.IO.Path.GetFileName(path);
            }

            attachment.PrivateSubType = Daldevel.Utils.StringUtils.NullToEmpty(embeddedDataInfo.SubType);

            attachment.ConnectionID = connection.ID;

            GroupConnectionTypeManager.EnsureNonVirtualGroup(connection);

            if (dataSource != null)
            {
                dataSource.Attachment.SaveAttachment(attachment, path);
            }

            // filePath stays empty when the info supplied a path, and File.Exists returns false
            // for an empty string, so only the temp file written above is deleted.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the in-memory connection set from a data source load; IsLoading is reset in the
        /// finally block even if a step throws.
        /// </summary>
        private static void DataSource_FillCallback(BaseConnectionDataSource dataSource, Connection[] connections)
        {
            Finalize(true);

            try
            {
                Connection.IsLoading = true;

                // A null decode result becomes an empty array, so the clears below still run and
                // leave empty collections.
                connections = DecodeHistoricalCustomBlobFields(connections, false);

                if (connections == null)
                    connections = new Connection[] { };

                // Offline data, shared templates and the root connection are cleared before the
                // loop so that entries from a previous load do not survive.
                OfflineManager.Clear(dataSource, false);

                TemplateManager.SharedTemplates.Clear();
                RootConnectionManager.Clear();

                foreach (var currentConnection in connections)
                {
                    if (!(currentConnection == null))
                    {
                        // Entries flagged RemoveFromCache are skipped entirely, including
                        // migration and initialization.
                        if (currentConnection.IntelligentCacheAction != IntelligentCacheAction.RemoveFromCache)
                        {
                            MigrationConnectionManager.MigrateConnection(dataSource, currentConnection);

                            currentConnection.Initialize();

                            // The root group is kept only as RootConnection; continue keeps it out
                            // of the expiry, creator, template and add steps.
                            if (currentConnection.ConnectionType == ConnectionType.RootGroup)
                            {
                                RootConnectionManager.RootConnection = currentConnection;
                                continue;
                            }

                            // An expired connection whose status is still the default is given
                            // ExplicitelySet; any other status is left as it is.
                            if (currentConnection.MetaInformation.IsExpired)
                            {
                                if (ConnectionStatusManager.IsDefault(currentConnection))
                                    currentConnection.Status = nameof(eConnectionStatus.ExplicitelySet);
                            }

                            if (string.IsNullOrEmpty(currentConnection.CreatedBy))
                            {
                                currentConnection.CreatedBy = UIResources.lblUnknown;
                            }

                            // Shared templates go to the template manager rather than the tree.
                            // For a connection in several groups, the second argument is true only
                            // when GroupMain equals the first group: with groups A and B and
                            // GroupMain B, it is false.
                            if (currentConnection.SharedTemplate)
                            {
                                TemplateManager.AddSharedTemplate(currentConnection, false);
                            }
                            else if (currentConnection.Groups.Length > 1)
                            {
                                var firstGroup = currentConnection.Groups[0];
                                AddConnectionInternal(currentConnection, (currentConnection.GroupMain == firstGroup));
                            }
                            else
                            {
                                AddConnectionInternal(currentConnection, true);
                            }
                        }
                    }
                }

                // Runs after the loop so a root connection exists even when the load contained no
                // root group.
                RootConnectionManager.EnsureRootConnectionExists();
            }
            finally
            {
                Connection.IsLoading = false;
            }
        }

        /// <summary>
        /// Returns null for a null connection, for a type and subtype with no registered
        /// descriptor, or, when checkIfAlreadyPrepared is set, for a connection already prepared;
        /// otherwise it delegates to Prepare with fixed flags and automatic credential resolution.
        /// </summary>
        private static Connection PrepareConnection(Connection connection, bool checkIfAlreadyPrepared, bool reusePrepared)
        {
            if (connection == null)
                return null;

            var descriptor = ConnectionTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType);
            if (descriptor == null)
                return null;

            if (checkIfAlreadyPrepared)
            {
                if (IsAlreadyPrepared(connection))
                    return null;
            }

            return Prepare(connection, reusePrepared, false, false, true, true, CredentialResolveMode.Automatic);
        }

        /// <summary>
        /// Returns an empty array for null or empty input and the same array for administrators.
        /// Otherwise group IDs come from the offline store or from SecurityManager, and stay empty
        /// when there is no current user ID.
        /// </summary>
        private static Connection[] FilterListWithUserGroup(Connection[] connections, bool offline)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connections))
                return Array.Empty<Connection>();

            if (SecurityManager.IsAdministrator)
            {
                return connections;
            }
            
            Guid[] userGroupInfos = Array.Empty<Guid>();
            if (SecurityManager.UserInfoID != null)
            {
                if (offline)
                {
                    userGroupInfos = GroupInfoManager.GetOfflineUserGroupInfos();
                }
                else
                {
                    userGroupInfos = SecurityManager.GetUserGroupInfos(SecurityManager.UserInfoID.Value, true);
                }
            }

            return connections.Where(connection => FilterListWithConnectionSecurityPrivileges(connection, userGroupInfos, offline)).ToArray();
        }

        /// <summary>
        /// Works on a copied list, so removing denied secure groups and their children never alters
        /// the input array.
        /// </summary>
        private static Connection[] FilterListWithSecurityGroupPrivileges(Connection[] connections, bool offline)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connections))
                return Array.Empty<Connection>();

            if (SecurityManager.IsAdministrator)
            {
                return connections;
            }

            var foundConnections = connections.ToList();

            Connection[] secureGroups;

            if (offline)
            {
                secureGroups = OfflineManager.GetSecureConnectionGroups();
            }
            else
            {
                // When online and the data source reports no secure groups, the offline copy is
                // used instead.
                secureGroups = DataSource.GetSecureConnectionGroups();
                if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(secureGroups))
                    secureGroups = OfflineManager.GetSecureConnectionGroups();
            }
            // With no secure groups at all, the input is returned unchanged.
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(secureGroups))
                return connections;

            var userGroupInfos = Array.Empty<Guid>();
            if (SecurityManager.UserInfoID != null)
            {
                if (offline)
                {
                    userGroupInfos = GroupInfoManager.GetOfflineUserGroupInfos();
                }
                else
                {
                    userGroupInfos = SecurityManager.GetUserGroupInfos(SecurityManager.UserInfoID.Value, true);
                }
            }

            for (var i = 0; i < secureGroups.Length; i++)
            {
                var connection = secureGroups[i];

                // Only groups with SecurityGroupInherited set are checked, and a group is removed
                // with its children when the user's group IDs give no access.
                if (connection.SecurityGroupInherited
                    && !SecurityManager.HasAccess(connection.SecurityGroup, userGroupInfos))
                {
                    RemoveFromListAndChildren(connection, foundConnections, false);
                }
            }

            return foundConnections.ToArray();
        }

        /// <summary>
        /// Applies the secure-group pass and then the per-connection user-group pass. Any
        /// exception, including the one raised by a null array, is logged and produces an empty
        /// array.
        /// </summary>
        private static Connection[] FilterListWithSecurity(Connection[] connections, bool offline = false)
        {
            // When the offline manager is offline but the caller passed offline=false, an error is
            // logged and filtering still continues in online mode.
            if (OfflineManager.IsOffline)
            {
                if (!offline)
                {
                    LogManager.LogSilentError("Removing the 'guest' user group access is not supported. :");
                }
            }

            try
            {
                if (connections.Length == 0)
                    return new Connection[] { };
                connections = FilterListWithSecurityGroupPrivileges(connections, offline);
                return FilterListWithUserGroup(connections, offline);
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return new Connection[] { };
            }
        }
        #endregion

        #region Jump Server

        /// <summary>
        ///     Finds the connection that is used as a jump server by the specified connection.
        /// </summary>
        private static Connection FindJumpConnection(Connection connection)
        {
            // An existing-session VPN setting takes priority over the jump settings.
            if (connection.VPN.Application == VPNApplication.ExistingSession)
                return FindConnection(connection.VPN.ExistingSessionID);

            switch (connection.Jump.JumpType)
            {
                case JumpType.Tunnel:
                    return FindConnection(connection.Jump.ConnectionID);

                case JumpType.Gateway:
                    {
                        // The inherited groups are visited in reversed order. Overrides are
                        // applied to each group, and the first group marked as a jump host is
                        // returned.
                        var foundPositions = GroupConnectionTypeManager.GetInheritedGroups(connection, true, false)
                            .ToList();

                        foundPositions.Reverse();

                        foreach (var foundPosition in foundPositions)
                        {
                            ConnectionOverrideManager.ApplyOverride(foundPosition, OverrideMode.CredentialAndTicket,
                                false);

                            if (foundPosition.MetaInformation.IsJumpHost)
                                return foundPosition;

                            switch (foundPosition.Jump.JumpType)
                            {
                                // A group tunnelling back to the connection itself yields null
                                // rather than resolving to the connection.
                                case JumpType.Tunnel when foundPosition.Jump.ConnectionID == connection.ID:
                                    return null;

                                case JumpType.Tunnel:
                                    return FindConnection(foundPosition.Jump.ConnectionID);

                                // Only a group with Gateway continues to the next group; any other
                                // jump type stops the search with null.
                                case JumpType.Gateway:
                                    continue;
                            }

                            return null;
                        }

                        return null;
                    }

                default:
                    return null;
            }
        }

        #endregion

        #region Extensions

        /// <summary>
        /// Returns the text before the first underscore, so "abc_1_2" becomes "abc"; null, empty or
        /// underscore-free text is returned as given.
        /// </summary>
        private static string ToGuid(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            if (text.Contains("_"))
            {
                var pos = text.IndexOf("_", StringComparison.Ordinal);
                return text.Substring(0, pos);
            }

            return text;
        }

        /// <summary>
        /// Yields "-" plus SystemManager.RunningArchitectureBit, for example "-64" when it is "64",
        /// or an empty string when it is null or empty.
        /// </summary>
        private static string GetManagerGroupPostfix()
        {
            return string.IsNullOrEmpty(SystemManager.RunningArchitectureBit) ? string.Empty : "-" + SystemManager.RunningArchitectureBit;
        }
        #endregion
    }
}
