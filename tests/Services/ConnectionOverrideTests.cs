using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class ConnectionOverrideTests
	{
		[Fact]
		public void TheUserAndLocalOverridesOfAnEntryApplyWhenItOpens()
		{
			EntryHost.Start();
			var ssh = EntryHost.Add(new Connection { Name = "ssh03", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostUserName = "root" });
			var rdp = EntryHost.Add(new Connection { Name = "rdp03", ConnectionType = ConnectionType.RDPConfigured, Host = "127.0.0.1", HostUserName = "administrator" });
			var locked = EntryHost.Add(new Connection { Name = "ssh04", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostUserName = "root", DisableUserSpecificSettings = true });
			ConnectionOverrideManager.AddConnectionOverride(ssh, Override("me"), OverrideMode.LocalOverride);
			ConnectionOverrideManager.AddConnectionOverride(rdp, Override("me@corp"), OverrideMode.UserOverride);
			ConnectionOverrideManager.AddConnectionOverride(locked, Override("me"), OverrideMode.LocalOverride);
			var count = Android.App.Application.StartedActivities.Length;

			ConnectionManager.OpenConnection(ssh, OpenConnectionMode.Default);
			ConnectionManager.OpenConnection(rdp, OpenConnectionMode.Default);
			ConnectionManager.OpenConnection(locked, OpenConnectionMode.Default);

			var handed = EntryHost.Handed(count);
			Assert.Equal(new[] { "me", "pa55", "me@corp" }, new[] { handed[0].HostUserName, handed[0].HostPassword, handed[1].HostUserName });
			// The entry does not take the settings of its users.
			Assert.Equal("root", handed[2].HostUserName);
			Application.Shutdown();
		}

		private static BaseConnectionOverride Override(string userName)
		{
			return new BaseConnectionOverride { OverrideCredential = true, Credentials = new CredentialsConnection { UserName = userName, Password = "pa55" } };
		}
	}
}
