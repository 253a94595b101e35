using System;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs.RDMS;
using Xunit;

namespace Daldevel.Tests.Server
{
	/// <summary>
	/// The RDM Server data source against the stand-in server, from the program's start. The data source is an advanced
	/// one that the edition check keeps from being made current: the tests call its own members as opening it would.
	/// </summary>
	public class RDMSDataSourceTests
	{
		/// <summary>What the user types in the login and two-factor dialogs.</summary>
		private sealed class Typed : IRDMSLoginResult, IRDMS2FLoginResult
		{
			public bool Canceled { get; set; }

			public bool GoOffline => false;

			public string Password { get; set; }

			public string UserName { get; set; }

			public string ValidationCode { get; set; }
		}

		/// <summary>
		/// Answers the host's prompts as a user would: the login dialog with the name and password, the progress by
		/// running its work, the two-factor dialog with the code that <paramref name="code"/> reads (cancel without).
		/// </summary>
		private static Func<MethodInfo, object[], object> User(string name, string password, Func<string> code = null, Func<MethodInfo, object[], object> other = null)
		{
			return (method, args) =>
			{
				switch (method.Name)
				{
					case "ShowRDMSLogin":
						return new Typed { UserName = name, Password = password };
					case "ShowWaitProgress":
						(args.ElementAtOrDefault(1) as Action)?.Invoke();
						return null;
					case "ShowInvalid2FACredentials":
						return new Typed { ValidationCode = code?.Invoke(), Canceled = code == null };
				}

				return (other ?? HostPrompt.DefaultAnswer)(method, args);
			};
		}

		/// <summary>Starts the program; the RDM Server data source is refused as the current one and logged in on its own.</summary>
		private static RDMSConnectionDataSource Open(RDMSServer server, Func<MethodInfo, object[], object> user)
		{
			RemoteDesktopManager.Host.Program.Start(user);
			var dataSource = new RDMSConnectionDataSource { Name = "RDM Server", Server = server.BaseAddress.Replace("/api/", string.Empty) };
			ConnectionManager.DataSource = dataSource;
			Assert.NotSame(dataSource, ConnectionManager.DataSource);

			dataSource.Login();
			return dataSource;
		}

		[Fact]
		public void EntriesSavedOnTheServerAreListedWhenTheDataSourceOpensAndDeletedThere()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("alice", "pa55word", null);
				var dataSource = Open(server, User("alice", "pa55word"));
				Assert.True(SecurityManager.LoadSecurity(dataSource));
				Assert.Equal("alice", SecurityManager.GetCurrentLoggedInUser().UserSecurity.Name);
				dataSource.GetDataSourceSettings();
				Assert.Empty(dataSource.GetConnections());

				var web = new Connection { Name = "Web", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7" };
				var share = new Connection { Name = "Share", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.8", Group = "Files" };
				dataSource.SaveConnection(web);
				dataSource.SaveConnection(share);
				dataSource.GetDataSourceSettings();
				var listed = dataSource.GetConnections().OrderBy(c => c.Name).ToArray();
				Assert.Equal(new[] { "Share|10.0.0.8|Files", "Web|10.0.0.7|" }, listed.Select(c => c.Name + "|" + c.Host + "|" + c.Group));

				Assert.True(dataSource.DeleteConnection(web));
				dataSource.GetDataSourceSettings();
				Assert.Equal(share.ID, dataSource.GetConnections().Single().ID);
				Application.Shutdown();
			}
		}
	}
}
