using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class CommandLineTests
	{
		private readonly List<string> actions = new List<string>();

		private object Answer(MethodInfo method, object[] args)
		{
			if (method.DeclaringType == typeof(IActionService) && method.Name.EndsWith("Connection") && args[0] is Connection connection)
			{
				actions.Add(method.Name + " " + connection.Name);
			}

			return HostPrompt.DefaultAnswer(method, args);
		}

		private static Connection StartWithEntry(Func<MethodInfo, object[], object> answer)
		{
			Program.Start(answer);
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			ConnectionManager.LoadConnections(ConnectionManager.DataSource);
			var entry = new Connection { Name = "Web server", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5" };
			ConnectionManager.SaveConnection(ConnectionManager.DataSource, entry);
			ConnectionManager.LoadConnections(ConnectionManager.DataSource);
			return entry;
		}

		/// <summary>What the host program prints when started with the arguments.</summary>
		private static string Main(params string[] args)
		{
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			Assert.Equal(0, Program.Main(args));
			Console.SetOut(console);
			return output.ToString();
		}

		private static int? Run(params string[] args)
		{
			Kernel.ConsoleService.Reset();
			return Kernel.ApplicationService.InitializePhaseOne(args);
		}

		[Fact]
		public void ALinkTheProgramWritesOpensItsEntryAtTheStart()
		{
			var entry = StartWithEntry(Answer);
			Application.Shutdown();

			// The program started with the link: its entry is opened once the data source is.
			var opened = "[IActionService] OpenConnection(" + typeof(Connection).FullName + ")";
			Assert.Contains(opened, Main(ProtocolHandlerManager.GenerateOpenUri(entry)));

			// A link to an entry of a second data source selects that data source and opens the entry; a link to an
			// entry that is not there hands the host no entry; the switch makes it the data source the program lists.
			Program.Start(null);
			var second = (XmlConnectionDataSource)LocalDataSourceTests.CreateDataSource("XmlConnectionDataSource", "Second");
			second.FileName = Guid.NewGuid() + ".xml";
			OptionManager.SaveOptions();
			var other = new Connection { Name = "second-rdp", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7" };
			second.SaveConnection(other);
			Application.Shutdown();
			Assert.Contains(opened, Main("rdm://open?PID=" + second.ID + "&CID=" + other.ID));
			Assert.Contains("[IActionService] OpenConnection()", Main("rdm://open?PID=" + second.ID + "&CID=" + Guid.NewGuid()));
			Assert.Contains("Data source: Second (XML)\n  second-rdp", Main("/datasource:" + second.ID));

			Program.Start(Answer);
			DataSourceManager.DeleteConnectionDataSource(second.ID.ToString());
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			ConnectionManager.LoadConnections(ConnectionManager.DataSource);
			// The link as the program writes it, its parameter names typed in lower case.
			var link = ProtocolHandlerManager.GenerateUri(entry, ProtocolHandlerAction.Edit).Replace("CID=", "cid=");
			Assert.Null(Run(link));
			Kernel.ApplicationService.InitializePhaseTwo(new[] { link });

			Assert.Equal(new[] { "EditConnection Web server" }, actions);
			Assert.Equal(string.Empty, ProtocolHandlerManager.ExtractSessionUrlOpenParameter(new Uri("rdm://open?PID=x")));
			ConnectionManager.DeleteConnection(ConnectionManager.DataSource, entry);
			Application.Shutdown();
		}

		[Fact]
		public void SwitchesTakeTheirValueAndAMisspelledOneFails()
		{
			Program.Start(null);
			var rdp = Path.Combine(Path.GetTempPath(), "Office PC.rdp");
			File.WriteAllText(rdp, "screen mode id:i:2\nfull address:s:pc7.example.lan:3390\nusername:s:CORP\\ann\n");

			Assert.Null(Run("/filter:\"web\"", "/tabpage:Dashboard"));
			Assert.Equal("web", AutoOpenManager.Filter);
			Assert.Equal(-1, Run("/template:Admin RDP"));
			Assert.Equal(-1, Run("/hots:pc7"));
			Assert.Null(Run(rdp));
			Assert.Equal(new object[] { "pc7.example.lan", 3390, "ann", "CORP" },
				new object[] { AutoOpenManager.Connection.Host, AutoOpenManager.Connection.HostPort, AutoOpenManager.Connection.HostUserName, AutoOpenManager.Connection.HostDomain });

			AutoOpenManager.Connection = null;
			Kernel.ConsoleService.Reset();
			Application.Shutdown();
		}

		[Fact]
		public void RegisteringASerialFromTheCommandLineIsRefused()
		{
			Program.Start(null);

			// Quotes around the values, as a shell leaves them.
			Assert.Equal(-1, Run("/RegisterUser:\"Ann Smith\"", "/RegisterSerial:\"AAAAA-BBBBB-CCCCC-DDDDD\""));
			Assert.False(RegistrationManager.IsEnterpriseEdition);
			Assert.Equal(-1, Run("/registeruser:Ann"));

			Kernel.ConsoleService.Reset();
			Application.Shutdown();
		}

		[Fact]
		public void OpeningEntriesFromTheCommandLineStaysAnEnterpriseFeature()
		{
			var entry = StartWithEntry(null);

			Assert.Equal(-1, Run("/datasource:" + ConnectionManager.DataSource.ID, "/session:" + entry.ID + ","));
			Assert.False(Kernel.RegistrationService.IsEnterpriseEdition);
			Assert.Null(DataSourceManager.ProcessDataSourceSettingSerial());

			ConnectionManager.DeleteConnection(ConnectionManager.DataSource, entry);
			Kernel.ConsoleService.Reset();
			Application.Shutdown();
		}
	}
}
