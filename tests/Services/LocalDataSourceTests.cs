using System;
using System.IO;
using System.Linq;
using System.Security;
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
	/// DS-REGISTRY, DS-XML, DS-SQLITE, DS-INFO: local data sources made through the registry, from the program's start.
	/// </summary>
	public class LocalDataSourceTests
	{
		private string masterKey;
		private int masterKeyPrompts;

		[Fact]
		public void XmlDataSourceKeepsAFolderAndEntriesAcrossStartsBehindAMasterKeyItAsksFor()
		{
			masterKey = "Secret-1";
			Program.Start(AnswerMasterKey);
			var dataSource = (XmlConnectionDataSource)CreateDataSource("XmlConnectionDataSource", "Team XML");
			dataSource.FileName = Guid.NewGuid() + ".xml";
			dataSource.PromptForMasterKeyPassword = true;
			OptionManager.SaveOptions();
			Open(dataSource.ID);
			var folder = ConnectionManager.CreateGroupConnection("Servers");
			folder.Name = "Servers";
			ConnectionManager.AddConnection(ConnectionManager.DataSource, folder, false);
			var web = ConnectionManager.CreateNewConnection("Servers", string.Empty, ConnectionType.RDPConfigured);
			web.Name = "Web";
			web.Host = "10.0.0.5";
			ConnectionManager.AddConnection(ConnectionManager.DataSource, web, false);
			var admin = ConnectionManager.CreateNewConnection("Servers", string.Empty, ConnectionType.Credential);
			admin.Name = "Admin";
			ConnectionManager.AddConnection(ConnectionManager.DataSource, admin, false);
			Application.Shutdown();

			masterKey = "wrong";
			Program.Start(AnswerMasterKey);
			Assert.Equal("Invalid master key.", Assert.Throws<SecurityException>(() => Open(dataSource.ID)).Message);
			Application.Shutdown();

			// The user cancels the key: the data source opens empty and refuses an add, leaving its file as it was.
			masterKey = null;
			Program.Start(AnswerMasterKey);
			Open(dataSource.ID);
			Assert.Empty(ConnectionManager.Connections);
			var db = ConnectionManager.CreateNewConnection("Servers", string.Empty, ConnectionType.RDPConfigured);
			db.Name = "Db";
			Assert.Throws<SecurityException>(() => ConnectionManager.AddConnection(ConnectionManager.DataSource, db, false));
			Application.Shutdown();

			masterKey = "Secret-1";
			Program.Start(AnswerMasterKey);
			Open(dataSource.ID);
			Assert.Equal(new[] { "Admin Credential Servers", "Servers Group Servers", "Web RDPConfigured Servers" }, Describe());
			web = ConnectionManager.FindConnection(web.ID);
			web.Host = "10.0.0.6";
			ConnectionManager.SaveConnection(ConnectionManager.DataSource, web);
			Assert.True(ConnectionManager.DeleteConnection(ConnectionManager.DataSource, ConnectionManager.FindConnection(admin.ID)));
			Application.Shutdown();

			Program.Start(AnswerMasterKey);
			Open(dataSource.ID);
			Assert.Equal(new[] { "Servers Group Servers", "Web RDPConfigured Servers" }, Describe());
			Assert.Equal("10.0.0.6", ConnectionManager.FindConnection(web.ID).Host);
			Assert.Equal(5, masterKeyPrompts);
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		[Fact]
		public void XmlDataSourceReadsARoyalTsDocumentReadOnly()
		{
			Program.Start(null);
			var dataSource = (XmlConnectionDataSource)CreateDataSource("XmlConnectionDataSource", "Royal TS");
			dataSource.FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rts");
			File.WriteAllText(dataSource.FileName, "<RoyalDocument><RoyalFolder><Name>Servers</Name><RoyalRDSConnection><Name>Web</Name><URI>10.0.0.5</URI></RoyalRDSConnection></RoyalFolder></RoyalDocument>");

			Open(dataSource.ID);

			Assert.Equal(new[] { "Web RDPConfigured Servers" }, Describe());
			Assert.True(ConnectionManager.DataSource.IsReadOnly);
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		[Fact]
		public void SqliteDataSourceKeepsAFolderAndEntriesAcrossStarts()
		{
			Program.Start(null);
			OpenDefault();
			var dataSource = CreateDataSource("SQLiteConnectionDataSource", "Team SQLite");
			Assert.True(dataSource.Initialize());
			var folder = ConnectionManager.CreateGroupConnection("Servers");
			folder.Name = "Servers";
			var web = ConnectionManager.CreateConnectionInstance(ConnectionType.RDPConfigured);
			web.Name = "Web";
			web.Group = "Servers";
			web.Host = "10.0.0.5";
			var admin = ConnectionManager.CreateConnectionInstance(ConnectionType.Credential);
			admin.Name = "Admin";
			admin.Group = "Servers";
			foreach (var connection in new[] { folder, web, admin })
			{
				dataSource.SaveConnection(connection);
			}
			Application.Shutdown();

			Program.Start(null);
			dataSource = DataSourceManager.FindDataSource(dataSource.ID);
			Assert.True(dataSource.Initialize());
			Assert.Equal(new[] { "Admin Credential Servers", "Servers Group Servers", "Web RDPConfigured Servers" }, Describe(dataSource.GetConnections()));
			web = dataSource.GetConnections().Single(c => c.ID == web.ID);
			web.Host = "10.0.0.6";
			dataSource.SaveConnection(web);
			Assert.True(dataSource.DeleteConnection(admin));
			Application.Shutdown();

			Program.Start(null);
			dataSource = DataSourceManager.FindDataSource(dataSource.ID);
			Assert.True(dataSource.Initialize());
			Assert.Equal(new[] { "Servers Group Servers", "Web RDPConfigured Servers" }, Describe(dataSource.GetConnections()));
			Assert.Equal("10.0.0.6", dataSource.GetConnections().Single(c => c.ID == web.ID).Host);
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		[Fact]
		public void RegistryOffersSqliteButTheEditionCheckRefusesToMakeItCurrent()
		{
			Program.Start(null);
			Assert.Contains(DataSourceTypeManager.DataSourceTypes, t => t is SQLiteConnectionDataSource);
			var current = OpenDefault();
			var dataSource = CreateDataSource("SQLiteConnectionDataSource", "Team SQLite");

			Assert.False(DataSourceManager.SelectDataSource(dataSource.ID));
			Assert.Same(current, ConnectionManager.DataSource);
			Assert.True(DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString()) >= 0);
			Application.Shutdown();

			Program.Start(null);
			Assert.Null(DataSourceManager.FindDataSource(dataSource.ID));
			Application.Shutdown();
		}

		[Fact]
		public void SqliteInformationPageDescribesItsOwnDataSource()
		{
			Program.Start(null);
			OpenDefault();
			var dataSource = CreateDataSource("SQLiteConnectionDataSource", "Team SQLite");
			Assert.True(dataSource.Initialize());

			var page = DataSourceInformationManager.Export(dataSource);

			Assert.Contains("<td>Data source type</td><td>SQLite</td>", page);
			DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
			Application.Shutdown();
		}

		/// <summary>The user gives the master key the host asks for.</summary>
		private object AnswerMasterKey(System.Reflection.MethodInfo method, object[] args)
		{
			if (method.Name != "ChangeMasterKey")
			{
				return HostPrompt.DefaultAnswer(method, args);
			}

			masterKeyPrompts++;
			if (masterKey == null)
			{
				return false;
			}

			((BaseXmlConnectionDataSource)DataSourceManager.DataSource).MasterKey = new System.Net.NetworkCredential(string.Empty, masterKey).SecurePassword;
			return true;
		}

		internal static BaseConnectionDataSource CreateDataSource(string typeName, string name)
		{
			var dataSource = (BaseConnectionDataSource)Activator.CreateInstance(DataSourceTypeManager.FindType(typeName));
			dataSource.Name = name;
			DataSourceTypeManager.SetDefaultSettings(dataSource);
			OptionManager.Options.DataSourceList.Add(dataSource);
			OptionManager.SaveOptions();
			return dataSource;
		}

		/// <summary>Opens the current data source as the host program does.</summary>
		internal static BaseConnectionDataSource OpenDefault()
		{
			return Open(DataSourceManager.GetDefaultDataSource().ID);
		}

		internal static BaseConnectionDataSource Open(Guid id)
		{
			Assert.True(DataSourceManager.SelectDataSource(id));
			ConnectionManager.LoadConnections(ConnectionManager.DataSource);
			Assert.True(ConnectionManager.IsReady);
			return ConnectionManager.DataSource;
		}

		internal static string[] Describe(Connection[] connections = null)
		{
			return (connections ?? ConnectionManager.Connections).Select(c => c.Name + " " + c.ConnectionType + " " + c.Group).OrderBy(s => s).ToArray();
		}
	}
}
