using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class SyncTests
	{
		[Fact]
		public void AnEC2SynchronizerMakesAnEntryForEachNewInstance()
		{
			var prompts = EntryHost.Start();
			var synchronizer = EntryHost.Add(new Connection { Name = "AWS account", ConnectionType = ConnectionType.Synchronizer, Group = "AWS" });
			synchronizer.Sync.SyncType = SyncConnectionType.EC2;
			var windows = new EC2Instance { InstanceId = "i-" + synchronizer.ID.ToString("N").Substring(0, 17), Name = "dc01", Address = "10.1.0.4", Platform = "windows" };
			var linux = new EC2Instance { InstanceId = "i-" + synchronizer.ID.ToString("N").Substring(15, 17), Address = "ec2-3-8-1-9.compute.amazonaws.com" };
			EC2SyncDescriptor.Instances.AddRange(new[] { windows, linux });

			// Synchronization is an Enterprise feature: the check stays, the synchronizer is run as it would run behind it.
			SyncTypeManager.Synchronize(synchronizer);
			Assert.Equal("ShowFeatureNotSupported", prompts.Last());
			Synchronize(synchronizer);

			var made = ConnectionManager.Connections.Where(c => c.CreationSource == windows.InstanceId || c.CreationSource == linux.InstanceId).OrderBy(c => c.CreationSource == linux.InstanceId).ToArray();
			Assert.Equal(new[] { "dc01|RDPConfigured|10.1.0.4|AWS", linux.InstanceId + "|SSHShell|ec2-3-8-1-9.compute.amazonaws.com|AWS" },
				made.Select(c => c.Name + "|" + c.ConnectionType + "|" + c.Host + "|" + c.Group));

			// The instances have their entries: a second synchronization adds none.
			Synchronize(synchronizer);
			Assert.Equal(2, ConnectionManager.Connections.Count(c => c.CreationSource == windows.InstanceId || c.CreationSource == linux.InstanceId));

			// An entry the synchronizer no longer finds is moved to a folder whose name has braces.
			synchronizer.Sync.EntryMismatchDestinationGroup = "Retired {old}";
			var moved = new SyncConnectionResult(1, DataSourceManager.DataSourceID, RepositoryManager.RepositoryID);
			moved.AddAction(new SyncConnectionAction(synchronizer, null, null, new[] { made[1] }));
			moved.CompleteTask();
			Assert.EndsWith(linux.InstanceId + " to Retired {old}", SyncTypeManager.ProcessResult(moved).Message.Trim());
			Assert.Equal("Retired {old}", made[1].Group);
			EC2SyncDescriptor.Instances.Clear();
			Application.Shutdown();
		}

		private static void Synchronize(Connection synchronizer)
		{
			var result = new SyncConnectionResult(1, DataSourceManager.DataSourceID, RepositoryManager.RepositoryID);
			SyncTypeManager.Find(synchronizer.Sync.SyncType, synchronizer.Sync.ConnectionSubType).Sync(result, synchronizer);
			SyncTypeManager.ProcessResult(result);
		}
	}
}
