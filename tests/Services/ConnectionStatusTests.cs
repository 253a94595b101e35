using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class ConnectionStatusTests
	{
		[Fact]
		public void TheStatusGivenToAnEntryDecidesWhetherItOpens()
		{
			var prompts = EntryHost.Start((method, args) =>
			{
				switch (method.Name)
				{
					case "ShowConnectionStatusMessage":
						return new ConnectionStatusMessageResult { Message = "Patch night" };
					case "ShowOKCancelWarningMessage":
						return ActionResult.OK;
					default:
						return HostPrompt.DefaultAnswer(method, args);
				}
			});
			var ssh = EntryHost.Add(new Connection { Name = "ssh09", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1" });
			var rdp = EntryHost.Add(new Connection { Name = "rdp09", ConnectionType = ConnectionType.RDPConfigured, Host = "127.0.0.1" });

			ConnectionStatusUIManager.StatusClick(new ConnectionStatusDescriptor("Warning", ConnectionStatusBehavior.Warning), new[] { ssh });
			ConnectionStatusUIManager.StatusClick(new ConnectionStatusDescriptor("Disabled", ConnectionStatusBehavior.Disabled), new[] { rdp });

			var saved = ConnectionManager.FindConnection(ssh.ID);
			Assert.Equal(new[] { "Warning", "Patch night" }, new[] { saved.Status, saved.StatusMessage });
			Assert.True(ConnectionStatusUIManager.ProcessStatus(saved));
			Assert.Equal("ShowOKCancelWarningMessage", prompts.Last());

			// A disabled entry does not open.
			Assert.False(ConnectionStatusUIManager.ProcessStatus(ConnectionManager.FindConnection(rdp.ID)));
			Assert.Equal("ShowWarningMessage", prompts.Last());
			Application.Shutdown();
		}
	}
}
