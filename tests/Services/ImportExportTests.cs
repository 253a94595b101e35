using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class ImportExportTests
	{
		[Fact]
		public void EntriesExportedWithAMasterKeyAreImportedWithIt()
		{
			var masterKey = "m4ster";
			var prompts = EntryHost.Start((method, args) => method.Name == "ShowLoginPassword" ? masterKey : HostPrompt.DefaultAnswer(method, args));
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rdm");
			var service = (ImportExportService)Kernel.ImportExportService;
			var ssh = new Connection { Name = "ssh07", ConnectionType = ConnectionType.SSHShell, Host = "10.0.0.7", HostPassword = "Pa55" };
			var rdp = new Connection { Name = "rdp07", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.17", Group = "Windows" };

			service.ExportToRDMFile(file, new[] { ssh, rdp }, true, false, false, StringUtils.ToSecureString(masterKey));
			var imported = service.ImportFromRDMFile("Imported", file).Connections;

			Assert.DoesNotContain("10.0.0.7", File.ReadAllText(file));
			Assert.Equal(new[] { "ssh07|10.0.0.7|Pa55|Imported", "rdp07|10.0.0.17||Imported\\Windows" }, imported.Select(c => c.Name + "|" + c.Host + "|" + c.HostPassword + "|" + c.Group));
			Assert.All(imported, c => Assert.NotNull(ConnectionManager.FindConnection(c.ID)));

			var dataSourceFile = Path.ChangeExtension(file, ".xml");
			service.ExportDataSource(dataSourceFile, ConnectionManager.DataSource);
			Assert.Equal(ConnectionManager.DataSource.ID, service.ImportDataSource(dataSourceFile).Single().ID);

			// A wrong master key reads nothing.
			masterKey = "wrong";
			Assert.Null(service.ImportFromRDMFile("Imported", file));
			Assert.Equal("ShowErrorMessage", prompts.Last());
			File.Delete(file);
			File.Delete(dataSourceFile);
			Application.Shutdown();
		}
	}
}
