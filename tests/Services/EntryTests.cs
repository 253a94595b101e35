using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// ENT-SAVE, ENT-CACHE, ENT-GROUPS, ENT-NOTIFY, ENT-MIGRATE: the entries of a local XML data source, opened from the
	/// program's start.
	/// </summary>
	public class EntryTests
	{
		[Fact]
		public void EntryWithAnEmptyNameIsKeptAndAnotherWritersEntryComesWithARefresh()
		{
			Program.Start(null);
			var dataSource = OpenXml();
			var noName = ConnectionManager.CreateNewConnection(string.Empty, string.Empty, ConnectionType.RDPConfigured);
			noName.Name = string.Empty;
			ConnectionManager.AddConnection(ConnectionManager.DataSource, noName, false);
			Assert.False(File.Exists(FileManager.LogFileName) && File.ReadAllText(FileManager.LogFileName).Contains("Unable to save the entry"));
			Assert.Contains(ConnectionLogMessage.Added + "\t\t" + noName.ID, File.ReadAllText(FileManager.ConnectionLogFileName));
			new XmlConnectionDataSource { FileName = dataSource.FileName }.SaveConnection(new Connection { Name = "Db", ConnectionType = ConnectionType.SSHShell });

			Assert.True(ConnectionManager.RefreshConnections());
			Assert.Equal(new[] { " RDPConfigured ", "Db SSHShell " }, LocalDataSourceTests.Describe());
			Application.Shutdown();

			Program.Start(null);
			LocalDataSourceTests.Open(dataSource.ID);
			Assert.Equal(string.Empty, ConnectionManager.FindConnection(noName.ID).Name);
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		[Fact]
		public void CacheFindsAndCountsTheEntriesAsTheyAreAddedAndDeleted()
		{
			Program.Start(null);
			var folder = new Connection { Name = "Servers", ConnectionType = ConnectionType.Group, Group = "Servers" };
			var web = new Connection { Name = "Web", ConnectionType = ConnectionType.RDPConfigured, Group = "Servers" };
			var dataSource = OpenXml(folder, web, new Connection { Name = "Admin", ConnectionType = ConnectionType.Credential, Group = "Servers" });
			Assert.Equal(new[] { 1, 1, 1, 2 }, Counts());
			Assert.Equal(folder.ID, ConnectionManager.FindConnectionGroup("Servers").ID);

			var db = ConnectionManager.CreateNewConnection("Servers", string.Empty, ConnectionType.SSHShell);
			ConnectionManager.AddConnection(ConnectionManager.DataSource, db, false);
			Assert.Equal(new[] { 1, 2, 1, 3 }, Counts());
			Assert.True(ConnectionManager.DeleteConnection(ConnectionManager.DataSource, ConnectionManager.FindConnection(web.ID)));
			var cachedFolder = ConnectionManager.FindConnectionGroup("Servers");
			Assert.True(ConnectionManager.DeleteConnection(ConnectionManager.DataSource, cachedFolder));

			Assert.Null(ConnectionManager.FindConnection(web.ID));
			Assert.NotNull(ConnectionManager.FindConnection(db.ID));
			Assert.Null(ConnectionManager.FindConnectionGroup("Servers"));
			Assert.Equal(new[] { 0, 1, 1, 2 }, Counts());
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		[Fact]
		public void FolderListGivesTheFoldersAndStandsInForMissingOnes()
		{
			Program.Start(null);
			var dataSource = OpenXml(
				new Connection { Name = "Servers", ConnectionType = ConnectionType.Group, Group = "Servers" },
				new Connection { Name = "Web", ConnectionType = ConnectionType.RDPConfigured, Group = @"Servers\Web" },
				new Connection { Name = "Mail", ConnectionType = ConnectionType.DataEntry, Group = "Accounts" });

			var folders = GroupConnectionManager.GetConnectionGroupList(ConnectionManager.Connections);

			Assert.Equal(new[] { "Accounts True", "Servers False", @"Servers\Web True" }, folders.Select(f => f.GroupMain + " " + f.GroupDetails.IsVirtual));
			Assert.Equal(new[] { "Web" }, GroupConnectionManager.GetConnectionListInGroup("Servers", true).Select(c => c.Name));
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		[Fact]
		public void NotificationsListExpiredEntriesAndNoTrialWithoutALicence()
		{
			Program.Start(null);
			var expired = new Connection { Name = "Old", ConnectionType = ConnectionType.RDPConfigured };
			expired.MetaInformation.Expiration = DateTime.Now.AddDays(-1);
			var valid = new Connection { Name = "New", ConnectionType = ConnectionType.RDPConfigured };
			valid.MetaInformation.Expiration = DateTime.Now.AddDays(60);
			var dataSource = OpenXml(expired, valid);

			NotificationManager.Refresh();

			Assert.Equal(new[] { "ExpiredConnection " + expired.ID }, NotificationManager.List.Select(n => n.DescriptorID + " " + n.ConnectionID));
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		[Fact]
		public void LegacyEntriesAreMigratedAndSavedWhenTheyLoad()
		{
			Program.Start((method, args) => method.Name == "CanEdit" ? true : HostPrompt.DefaultAnswer(method, args));
			var entry = new Connection { Name = "Licence", ConnectionType = ConnectionType.DataEntry, Group = "Software/", SubMode = 2 };
			entry.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo(DataEntryConnectionType.Software, "Win32API"));
			var folder = new Connection { Name = "Old", ConnectionType = ConnectionType.VirtualGroup, Group = "Old" };
			var dataSource = OpenXml(entry, folder);

			var saved = new XmlConnectionDataSource { FileName = dataSource.FileName }.GetConnections();

			var migrated = saved.Single(c => c.ID == entry.ID);
			Assert.Equal(new object[] { "Software", 0, "win32" }, new object[] { migrated.Group, migrated.SubMode, migrated.DataEntry.ConnectionTypeInfos[0].SubConnectionType });
			Assert.Equal(ConnectionType.Group, saved.Single(c => c.ID == folder.ID).ConnectionType);
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		/// <summary>A new XML data source made through the registry, holding the entries, opened as the current one.</summary>
		private static XmlConnectionDataSource OpenXml(params Connection[] connections)
		{
			var dataSource = (XmlConnectionDataSource)LocalDataSourceTests.CreateDataSource("XmlConnectionDataSource", "Team XML");
			dataSource.FileName = Guid.NewGuid() + ".xml";
			OptionManager.SaveOptions();
			foreach (var connection in connections)
			{
				dataSource.SaveConnection(connection);
			}

			LocalDataSourceTests.Open(dataSource.ID);
			return dataSource;
		}

		private static int[] Counts()
		{
			return new[] { ConnectionManager.GroupCount, ConnectionManager.SessionCount, ConnectionManager.CredentialCount, ConnectionManager.EntryCount };
		}
	}
}
