using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class BackupTests
	{
		[Fact]
		public void AFileBackupOfTheEntriesIsRestored()
		{
			EntryHost.Start();
			var dataSource = ConnectionManager.DataSource;
			dataSource.BackupConnectionType = BackupConnectionType.FileExport;
			var ssh = new Connection { Name = "ssh08", ConnectionType = ConnectionType.SSHShell, Host = "10.0.0.8" };
			var rdp = new Connection { Name = "rdp08", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.18" };

			BackupManager.BackupForce(dataSource, new[] { ssh, rdp }, 2);
			var backup = BackupManager.FileExportBackupDescriptor.GetHistory().First();

			Assert.True(BackupManager.Restore(backup));
			Assert.Equal(new[] { "10.0.0.8", "10.0.0.18" }, new[] { ssh, rdp }.Select(c => ConnectionManager.FindConnection(c.ID).Host));

			// A backup that is not there restores nothing.
			Assert.False(BackupManager.Restore("19990101-000000-000.rdm"));
			dataSource.BackupConnectionType = BackupConnectionType.Undefined;
			Application.Shutdown();
		}
	}
}
