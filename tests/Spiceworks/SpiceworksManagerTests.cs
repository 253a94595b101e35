using System.Linq;
using Daldevel.SpiceworksManagement;
using Daldevel.Stubs.Spiceworks;
using Xunit;

namespace Daldevel.Tests.Spiceworks
{
	public class SpiceworksManagerTests
	{
		[Fact]
		public void LoginOpensASession()
		{
			using (var server = new SpiceworksServer("admin@example.com", "secret"))
			{
				Assert.True(SpiceworksManager.Login(server.BaseAddress, "admin@example.com", "secret").Result);
			}
		}

		[Fact]
		public void LoginWithAWrongPasswordFailsAndReadsNothing()
		{
			using (var server = new SpiceworksServer("admin@example.com", "secret"))
			{
				server.AddDevice("web01", "web", "linux");
				var login = SpiceworksManager.Login(server.BaseAddress, "admin@example.com", "wrong");

				Assert.False(login.Result);
				var devices = login.WebClient.GetDevices();
				Assert.Null(devices.SpiceworksDevices);
				Assert.Contains("redirected", devices.Message);
			}
		}

		[Fact]
		public void DevicesAreReadWithTheirTagsAsGroups()
		{
			using (var server = new SpiceworksServer("admin@example.com", "secret"))
			{
				server.AddDevice("web01", "Web,DMZ", "Linux");
				server.AddDevice("sql01", "Database", "Windows");
				var client = SpiceworksManager.Login(server.BaseAddress, "admin@example.com", "secret").WebClient;

				var devices = client.GetDevices().SpiceworksDevices;

				Assert.Equal(new[] { "web01", "sql01" }, devices.Select(d => d.name));
				Assert.Equal(new[] { "web", "dmz", "linux" }, SpiceworksManager.GetDeviceGroups(devices[0]));
			}
		}

		[Fact]
		public void DevicesWhoseDataHoldsTheWordRecordAreRead()
		{
			using (var server = new SpiceworksServer("admin@example.com", "secret"))
			{
				server.AddDevice("recorder01", "Video,records", "Linux");
				var client = SpiceworksManager.Login(server.BaseAddress, "admin@example.com", "secret").WebClient;

				var devices = client.GetDevices().SpiceworksDevices;

				Assert.Equal("recorder01", devices.Single().name);
				Assert.Equal(new[] { "video", "records", "linux" }, SpiceworksManager.GetDeviceGroups(devices[0]));
			}
		}

		[Fact]
		public void AnEmptyDeviceListIsReportedAsNoData()
		{
			using (var server = new SpiceworksServer("admin@example.com", "secret"))
			{
				var client = SpiceworksManager.Login(server.BaseAddress, "admin@example.com", "secret").WebClient;

				var result = client.GetDevices();

				Assert.Null(result.SpiceworksDevices);
				Assert.Equal("NoDeviceData", result.Message);
			}
		}

		[Fact]
		public void GroupsAreRead()
		{
			using (var server = new SpiceworksServer("admin@example.com", "secret"))
			{
				server.AddGroup("Servers");
				server.AddGroup("Printers");
				var client = SpiceworksManager.Login(server.BaseAddress, "admin@example.com", "secret").WebClient;

				var groups = client.GetGroups();

				Assert.Equal(string.Empty, groups.Message);
				Assert.Equal(new[] { "Servers", "Printers" }, groups.SpiceworksGroups.Select(g => g.name));
			}
		}
	}
}
