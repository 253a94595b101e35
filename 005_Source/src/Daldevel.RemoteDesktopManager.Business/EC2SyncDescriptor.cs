using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Amazon EC2 synchronizers: entries made from the instances of an AWS account. AWS cannot be reached from here, so
    /// a synchronization finds no instance and only completes its task.
    /// </summary>
    public class EC2SyncDescriptor : SyncTypeDescriptor
    {
        public override SyncConnectionType ConnectionType => SyncConnectionType.EC2;
        public override string Name => "Amazon EC2";

        public override void Sync(SyncConnectionResult result, Connection connection)
        {
            LogManager.LogInfo(string.Format("Synchronizer {0}: Amazon EC2 is not available here", connection == null ? null : connection.Name));
            result.CompleteTask();
        }
    }
}
