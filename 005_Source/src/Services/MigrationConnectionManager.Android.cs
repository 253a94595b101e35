/*
 * Upgrades stored connection records from older field layouts to the current one. Each migration
 * step is a MigrateConnectionAction, and MigrationConnectionManager keeps the steps in a fixed
 * list whose index serves as a data version number. MigrateDataSource runs every step above the
 * root's recorded version over a whole data source and records the new version after each step.
 * MigrateConnection applies all steps to one connection and its direct children, clears each
 * child's Group, and saves only when some step reports a change. Every Migrate call returns true
 * only when it altered a field, and that flag decides whether anything is saved.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core;
    using Core.ConnectionTypeDescriptors.AddOns;
    using Core.Graphics;
    using Daldevel.Utils;
    using Business;
    using Business.DataSources;
    using Business.Options;
    using Services;

    public class MigrateLegacyConnectionAction : MigrateConnectionAction
    {
        /// <summary>
        /// Checks run in sequence on the same object, so an earlier rewrite can feed a later check
        /// in this same call; the result is true if any check changed a field.
        /// </summary>
        public override bool Migrate(Connection connection)
        {
            var ret = false;

            if (connection.Group != null)
            {
                if (connection.Group.EndsWith("/")) 
                {
                    connection.Group = StringUtils.RemoveTraillingSlash(connection.Group);
                    ret = true;
                }
            }

            // A shared-template flag is dropped when the parent is not a shared template; a
            // connection with no parent keeps its flag.
            if (connection.SharedTemplate && connection.Parent != null && !connection.Parent.SharedTemplate)
            {
                connection.SharedTemplate = false;
                ret = true;
            }

            // The mode is inferred only when the plain description is empty and no mode is set,
            // preferring RTF over URL when both are filled.
            if(string.IsNullOrEmpty(connection.Description) && connection.DescriptionMode == DescriptionMode.None)
            {
                if (!string.IsNullOrEmpty(connection.DescriptionRtf))
                {
                    connection.DescriptionMode = DescriptionMode.Rtf;
                    ret = true;
                }
                else if (!string.IsNullOrEmpty(connection.DescriptionUrl))
                {
                    connection.DescriptionMode = DescriptionMode.Url;
                    ret = true;
                }
            }

            // An RTF description whose whole text is "://" is emptied.
            if(!string.IsNullOrEmpty(connection.DescriptionRtf) && connection.DescriptionRtf == "://")
            {
                connection.DescriptionRtf = string.Empty;
                ret = true;
            }

            // A VirtualGroup becomes a Group with SubMode 1, and the Group check just below then
            // runs on it in this same call.
            if(connection.ConnectionType == ConnectionType.VirtualGroup)
            {
                connection.ConnectionType = ConnectionType.Group;
                connection.SubMode = 1;
                ret = true;
            }

            if(connection.ConnectionType == ConnectionType.Group)
            {
                if(!string.IsNullOrEmpty(connection.RDP.HyperVInstanceID) && connection.RDP.RDPType != RDPType.HyperV)
                {
                    connection.RDP.RDPType = RDPType.HyperV;
                    ret = true;
                }
            }
            
            if(connection.ConnectionType == ConnectionType.DataEntry)
            {
                foreach(var connectionInfo in connection.DataEntry.ConnectionTypeInfos)
                {
                    // Matching is case-insensitive and partial, so a value such as "Win32Api" is
                    // rewritten to "win32".
                    if(connectionInfo.SubConnectionType.ToLower().Contains("win32api"))
                    {
                        connectionInfo.SubConnectionType = "win32";
                        ret = true;
                    }
                    
                    if(connectionInfo.DataEntryConnectionType == DataEntryConnectionType.Serial)
                    {
                        // Both sides are upper-cased, so the add-on id matches regardless of case.
                        if(connectionInfo.SubConnectionType.ToUpper() == Core.ConnectionTypeDescriptors.AddOns.SerialDataEntryAddOn.ADDON_ID.ToString().ToUpper())
                        {
                            // The serial settings are parsed from the entry's XML and copied onto
                            // the data entry, and the entry is turned into a Software entry with
                            // no sub type.
                            var serialInfo = SerialDataEntryConfiguration.FromXml(connectionInfo.Data);
                            connectionInfo.SubConnectionType = string.Empty;
                            connection.DataEntry.Software = serialInfo.Software;
                            connection.DataEntry.SoftwareUserName = serialInfo.RegistrationName;
                            connection.DataEntry.SoftwareVersion = serialInfo.Version;
                            connection.DataEntry.SoftwareSerials = serialInfo.Serial;
                            connectionInfo.DataEntryConnectionType = DataEntryConnectionType.Software;
                            ret = true;
                        }
                    }
                }

                if(connection.SubMode != 0)
                {
                    connection.SubMode = 0;
                    ret = true;
                }
            }

            // A connection with its own working directory stops using the default one.
            if(!string.IsNullOrEmpty(connection.CommandLineWorkingDirectory))
            {
                if(connection.Cmd.UseDefaultWorkingDirectory)
                {
                    connection.Cmd.UseDefaultWorkingDirectory = false;
                    ret = true;
                }
            }

            // VPN
            if (connection.VPN.Mode == VPNMode.Legacy)
            {
                connection.VPN.Mode = VPNMode.Default;
                ret = true;
            }

            // A phonebook type is inferred from a non-empty phonebook path only while a VPN
            // application is chosen and the type is still Undefined.
            if (connection.VPN.Application != VPNApplication.None)
            {
                if(connection.VPN.PhoneBookType == PhonebookTypeList.Undefined)
                {
                    if(!string.IsNullOrEmpty(connection.VPN.Phonebook))
                    {
                        connection.VPN.PhoneBookType = PhonebookTypeList.UsingFileName;
                        ret = true;
                    }
                }
            }

            return ret;
        }
    }

    public class MigrateVirtualGroupConnectionAction : MigrateConnectionAction
    {

        /// <summary>
        /// Passes the array straight to the base implementation.
        /// </summary>
        public override bool Migrate(Connection[] connections)
        {
            return base.Migrate(connections);
        }
    }

    public static class MigrationConnectionManager
    {
        /// <summary>
        /// List position is the data version a step brings data up to, so new steps must be
        /// appended at the end.
        /// </summary>
        private static readonly List<MigrateConnectionAction> migrateActions;

        static MigrationConnectionManager()
        {
            migrateActions = new List<MigrateConnectionAction>();
            migrateActions.Add(new MigrateConnectionAction());
            migrateActions.Add(new MigrateLegacyConnectionAction());
        }

        public static MigrateConnectionAction[] Actions
        {
            // Returns a copy, so callers cannot reorder or change the registered steps.
            get { return migrateActions.ToArray(); }
        }

        public static bool MigrateDataSource(BaseConnectionDataSource dataSource, Connection root, Connection[] connections)
        {
            // Migration is skipped, reporting no change, unless the user is an administrator,
            // connections are ready, the app is online and the source is writable.
            if (!SecurityManager.IsAdministrator || !ConnectionManager.IsReady || OfflineManager.IsOffline || dataSource.IsReadOnly)
            {
                return false;
            }

            if (DataSourceManager.DataVersion + 1 >= migrateActions.Count)
            {
                return false;
            }

            var migrated = false;
            // Without a root the run starts at index 1; with a root whose DataVersion is 0 it also
            // starts at 1, so with the two registered steps only the legacy step runs.
            var startIndex = 1;

            if (root != null)
            {
                startIndex = root.Root.DataVersion + 1;
            }

            Kernel.UIService.ShowWaitProgress(string.Empty, delegate
            {
                for (var i = startIndex; i < migrateActions.Count; i++)
                {
                    Kernel.UserNotificationService.ShowStatusToolTip(string.Empty, "Migrate connection data: " + i.ToString(), null);
                    dataSource.BeginBatch();
                    try
                    {
                        // The step result is OR-ed in, so a later step that changes nothing cannot
                        // reset an earlier true.
                        migrated = migrateActions[i].Migrate(connections) | migrated;

                        if (root != null)
                        {
                            // The version is saved after each step, so a later run resumes at the
                            // next index instead of repeating finished steps.
                            root.Root.DataVersion = i;
                            RootConnectionManager.Save(root);
                        }
                    }
                    finally
                    {
                        // The batch is closed even when a step throws.
                        dataSource.EndBatch();
                    }
                }
            }, null);

            return migrated;
        }

        public static void MigrateConnection(BaseConnectionDataSource dataSource, Connection connection)
        {
            var changed = false;

            if (connection != null)
            {
                // Connections the user may not edit are left unchanged and unsaved.
                if (!Kernel.ActionService.CanEdit(connection))
                {
                    return;
                }

                changed = ApplyActions(connection);

                // The non-short-circuit OR makes both calls run for every child; only direct
                // children have their Group cleared, never the connection itself.
                connection.Children.ForEach(child => { changed = ApplyActions(child) | changed; changed = ClearGroup(child) | changed; });

                // Without a data source, changes stay on the in-memory objects only.
                if (changed && dataSource != null)
                {
                    ConnectionManager.SaveConnection(dataSource, connection, null, ConnectionDataSourceDestination.DataSource, true);
                }
            }
        }

        private static bool ApplyActions(Connection connection)
        {
            bool migrated = false;

            // Every step runs with no early exit, each on whatever the previous steps left.
            foreach (var action in migrateActions)
            {
                if (action.Migrate(connection))
                {
                    migrated = true;
                }
            }

            return migrated;
        }

        private static bool ClearGroup(Connection connection)
        {
            if(connection != null)
            {
                // A null Group also differs from the empty string, so it is set to empty and
                // reported as a change.
                if(connection.Group != string.Empty)
                {
                    connection.Group = string.Empty;
                    return true;
                }
            }

            return false;
        }
    }
}
