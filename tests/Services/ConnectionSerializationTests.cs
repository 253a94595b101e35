using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class ConnectionSerializationTests
	{
		[Fact]
		public void AnEntryKeepsItsValuesAndChildrenThroughXml()
		{
			var folder = new Connection { Name = "Servers", ConnectionType = ConnectionType.Group };
			var entry = new Connection { Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5", Group = "Servers" };
			entry.Credentials.UserName = "admin";
			entry.RDP.UserName = "rdp-user";
			folder.Children = new[] { entry };

			var copy = SerializationManager.LoadObjectFromString<Connection>(SerializationManager.SaveObjectToString(folder));

			Assert.Equal(folder.ID, copy.ID);
			var child = copy.Children.Single();
			Assert.Equal(new object[] { entry.ID, "web01", ConnectionType.RDPConfigured, "10.0.0.5", "admin", "rdp-user" },
				new object[] { child.ID, child.Name, child.ConnectionType, child.Host, child.Credentials.UserName, child.RDP.UserName });
			Assert.Same(copy, child.Parent);
		}
	}
}
