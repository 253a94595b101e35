using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Amazon EC2 synchronizers: entries made from the instances of an AWS account, in the folder of the synchronizer.
    /// AWS cannot be reached from here: this stand-in reads the instances it was handed (<see cref="Instances"/>). An
    /// instance is an RDP entry when it runs Windows and an SSH entry otherwise; one that has its entry already is left.
    /// </summary>
    public class EC2SyncDescriptor : SyncTypeDescriptor
    {
        public static List<EC2Instance> Instances { get; } = new List<EC2Instance>();

        public override SyncConnectionType ConnectionType => SyncConnectionType.EC2;
        public override string Name => "Amazon EC2";

        public override void Sync(SyncConnectionResult result, Connection connection)
        {
            var newConnections = Instances
                .Where(instance => !ConnectionManager.Connections.Any(c => c.CreationSource == instance.InstanceId))
                .Select(instance => new Connection
                {
                    Name = string.IsNullOrEmpty(instance.Name) ? instance.InstanceId : instance.Name,
                    ConnectionType = string.Equals(instance.Platform, "windows", StringComparison.OrdinalIgnoreCase) ? RemoteDesktopManager.ConnectionType.RDPConfigured : RemoteDesktopManager.ConnectionType.SSHShell,
                    Host = instance.Address,
                    Group = connection.Group,
                    CreationSource = instance.InstanceId
                })
                .ToArray();
            result.AddAction(new SyncConnectionAction(connection, newConnections, null, null));
            result.CompleteTask();
        }
    }
}
