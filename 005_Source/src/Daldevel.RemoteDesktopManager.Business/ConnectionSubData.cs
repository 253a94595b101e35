using System;
using System.Collections.Generic;
using System.Linq;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The runtime state of a <see cref="Connection"/> that is not stored with it (parent, cache and offline state, ...):
    /// it is taken from an entry and given back to a copy of it made through serialization.
    /// </summary>
    public class ConnectionSubData
    {
        private readonly Connection parent;
        private readonly bool permissionChanged;
        private readonly IntelligentCacheAction intelligentCacheAction;
        private readonly OfflineAction offlineAction;
        private readonly Guid dataSourceID;
        private readonly SerializationMode serializationMode;
        private readonly string clearTextPassword;
        private readonly string quickConnectValue;
        private readonly string tabTitle;
        private readonly EmbeddedDataInfo embeddedDataInfo;
        private readonly Connection endPointConnection;
        private readonly Connection jumpParentConnection;
        private readonly string jumpDataSourceID;
        private readonly Dictionary<Guid, ConnectionSubData> children = new Dictionary<Guid, ConnectionSubData>();

        public ConnectionSubData(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            parent = connection.Parent;
            permissionChanged = connection.PermissionChanged;
            intelligentCacheAction = connection.IntelligentCacheAction;
            offlineAction = connection.OfflineAction;
            dataSourceID = connection.DataSourceID;
            serializationMode = connection.SerializationMode;
            clearTextPassword = connection.ClearTextPassword;
            quickConnectValue = connection.QuickConnectValue;
            tabTitle = connection.TabTitle;
            embeddedDataInfo = connection.EmbeddedDataInfo;
            endPointConnection = connection.EndPointConnection;

            if (connection.JumpCommand != null)
            {
                jumpParentConnection = connection.JumpCommand.ParentConnection;
                jumpDataSourceID = connection.JumpCommand.DataSourceID;
            }

            foreach (var child in connection.Children.Where(child => child != null))
            {
                children[child.ID] = new ConnectionSubData(child);
            }
        }

        public void Restore(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            connection.Parent = parent;
            connection.PermissionChanged = permissionChanged;
            connection.IntelligentCacheAction = intelligentCacheAction;
            connection.OfflineAction = offlineAction;
            connection.DataSourceID = dataSourceID;
            connection.SerializationMode = serializationMode;
            connection.ClearTextPassword = clearTextPassword;
            connection.QuickConnectValue = quickConnectValue;
            connection.TabTitle = tabTitle;
            connection.EmbeddedDataInfo = embeddedDataInfo;
            connection.EndPointConnection = endPointConnection;
            connection.JumpCommand = new JumpCommandConnection
            {
                ParentConnection = jumpParentConnection,
                DataSourceID = jumpDataSourceID
            };

            foreach (var child in connection.Children.Where(child => child != null))
            {
                ConnectionSubData childData;
                if (children.TryGetValue(child.ID, out childData))
                {
                    childData.Restore(child);
                }

                child.Parent = connection;
            }
        }
    }
}
