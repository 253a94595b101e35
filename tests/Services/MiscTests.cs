using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.Analytics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class MiscTests
	{
		[Fact]
		public void TextSetByTheApplicationIsOnTheClipboardAndASecureCopyIsCleared()
		{
			Program.Start(null);
			var clipboard = (ClipboardService)ServiceContainer.Resolve<IClipboardService>();
			OptionManager.Options.ClearClipboardDelay = 1;

			Assert.True(clipboard.SetText("error report"));
			Assert.Equal("error report", clipboard.GetText());
			// Nothing to copy: the clipboard keeps what it had.
			Assert.False(clipboard.SetText(string.Empty));
			Assert.Equal("error report", clipboard.GetText());

			Assert.True(clipboard.CopySecure("s3cret"));
			Assert.Equal("s3cret", clipboard.GetText());
			for (var i = 0; i < 50 && clipboard.GetText() == "s3cret"; i++)
			{
				Thread.Sleep(100);
			}

			Assert.Equal(string.Empty, clipboard.GetText());
			OptionManager.Options.ClearClipboardDelay = 10;
			Application.Shutdown();
		}

		[Fact]
		public void AnInventoryIsSavedAndItsHtmlNamesItsItemsWithoutChangingIt()
		{
			Program.Start(null);
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			var inventory = new InventorySystemInformation
			{
				OperatingSystem = new RemoteOperatingSystem { TotalVisibleMemorySize = 8 },
				Processors = new[] { new InventorySystemInformation.RemoteItem { Name = "Xeon E-2224" } },
				// An adapter read without a description.
				NetworkAdapters = new[] { new InventorySystemInformation.RemoteItem { Description = "Intel I219-LM" }, new InventorySystemInformation.RemoteItem { Name = "eth1" } },
				// A drive read without a name.
				LogicalDrives = new[] { new InventorySystemInformation.RemoteItem { Name = string.Empty, Description = "C:" } }
			};

			InventoryHistoryManager.SaveHistory(new Connection { Name = "Server" }, inventory);
			var copy = (InventorySystemInformation)SerializationManager.LoadObjectFromString(SerializationManager.SaveObjectToString(inventory), typeof(InventorySystemInformation), false, null);
			Assert.Equal("Xeon E-2224", copy.Processors[0].Name);

			InventoryManager.GetSystemInformationHtml(inventory, "Server");
			var html = InventoryManager.GetSystemInformationHtml(inventory, "Server");
			Assert.Contains("Xeon E-2224", html);
			Assert.Contains("Intel I219-LM", html);
			Assert.Contains("8192", html);
			Assert.Contains("eth1", html);
			// The style sheet is in the head, the title in its title.
			Assert.Contains("<title>Server</title>", html);
			Assert.True(html.IndexOf(".exportHtmlSection-Large", StringComparison.Ordinal) < html.IndexOf("</head>", StringComparison.Ordinal));
			// Each section has its icon, scaled and encoded by the program.
			var icon = Regex.Match(html, "__exportHtmlSection-Hardware[^<]*</style>data:image/png;base64,([^\\s<]+)").Groups[1].Value;
			using (var image = new System.Drawing.Bitmap(new MemoryStream(Convert.FromBase64String(icon))))
			{
				Assert.Equal(ValueHelper.IntDefaultCopyImageSize, image.Width);
			}
			Assert.Equal(8, inventory.OperatingSystem.TotalVisibleMemorySize);
			Application.Shutdown();
		}

		[Fact]
		public void TheSoftwareListComesFromTheDataEntries()
		{
			Program.Start(null);
			var entries = new[]
			{
				new Connection { ConnectionType = ConnectionType.DataEntry, DataEntry = new DataEntryConnection { Software = "Office", SoftwareLanguage = "EN" } },
				new Connection { ConnectionType = ConnectionType.DataEntry, DataEntry = new DataEntryConnection { Software = "Office", SoftwareLanguage = "FR" } },
				// A data entry that is no software.
				new Connection { ConnectionType = ConnectionType.DataEntry, DataEntry = new DataEntryConnection() },
				new Connection { ConnectionType = ConnectionType.Credential, DataEntry = new DataEntryConnection { Software = "Not software" } }
			};

			Assert.Equal(new[] { "Office" }, SoftwareManager.GetAllSoftwareNames(entries));
			Assert.Equal(new[] { "EN", "FR" }, SoftwareManager.GetAllSoftwareLanguages(entries));

			var table = new System.Data.DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Rows.Add("Office");
			Assert.Equal("Office", table.ToPortableDataTable().Rows[0][0]);
			Application.Shutdown();
		}

		[Fact]
		public void AnOdbcConnectionStringGivesItsUserAndTakesANewPassword()
		{
			Program.Start(null);
			// A space after a separator and a trailing semicolon.
			var connectionString = "DSN=Sales; Uid=ann;Pwd=old;";

			Assert.Equal("Sales", ConnectionStringManager.GetParamValueFromConnectionString(connectionString, ConnectionStringManager.HostParamNames));
			Assert.Equal("ann", ConnectionStringManager.GetParamValueFromConnectionString(connectionString, ConnectionStringManager.UserIdParamNames));
			var updated = ConnectionStringManager.UpdateConnectionStringToNewValue(connectionString, ConnectionStringManager.PasswordParamNames, "n3w", ConnectionStringDataProviderType.Odbc);
			Assert.Equal("n3w", ConnectionStringManager.GetParamValueFromConnectionString(updated, ConnectionStringManager.PasswordParamNames));
			Assert.Equal("ann", ConnectionStringManager.GetParamValueFromConnectionString(updated, ConnectionStringManager.UserIdParamNames));
			// A password given to an entry whose connection string is still empty starts one.
			updated = ConnectionStringManager.UpdateConnectionStringToNewValue(string.Empty, ConnectionStringManager.PasswordParamNames, "n3w", ConnectionStringDataProviderType.Odbc);
			Assert.Equal("n3w", ConnectionStringManager.GetParamValueFromConnectionString(updated, ConnectionStringManager.PasswordParamNames));

			Assert.Equal(new[] { ConnectionStringManager.DataProviderOleDBDataProviderDisplayName }, ConnectionStringManager.GetDataProvidersDisplayNamesFromDataSource(ConnectionStringDataSourceType.Access));
			Assert.Equal(new[] { ConnectionStringManager.DataProviderSqlDataProviderDisplayName }, ConnectionStringManager.GetDataProvidersDisplayNamesFromDataSource(ConnectionStringManager.GetDataSourceTypeFromDisplayName(ConnectionStringManager.DataSourceSqlFileDataSourceDisplayName)));
			Assert.True(ConnectionStringManager.SupportConnectionString(new Connection { ConnectionType = ConnectionType.Credential, Credentials = new CredentialsConnection { CredentialType = CredentialResolverConnectionType.ConnectionString } }));
			Application.Shutdown();
		}

		[Fact]
		public void RtfBecomesHtmlWithItsFormattingClosedAndTextOfItsGroups()
		{
			Program.Start(null);
			// An unbalanced "\b" left open at the end.
			var rtf = @"{\rtf1\ansi\ansicpg1252{\fonttbl{\f0 Arial;}}{\colortbl;\red0\green0\blue0;}\f0 Plain \b bold\b0 , \i italic\i0 , {\ul under} caf\'e9\par Next \b end}";
			// Text with markup characters.
			var markup = @"{\rtf1\ansi\f0 if a<b && c>d then <i>}";
			var rtfHelper = ServiceContainer.Resolve<IRtfHelperService>();

			Assert.Equal("Plain <b>bold</b>, <i>italic</i>, <u>under</u> café" + Environment.NewLine + "Next <b>end</b>", RtfHelper.ToHtml(rtf));
			Assert.Equal("Plain bold, italic, under café" + Environment.NewLine + "Next end", RtfHelper.ToText(rtf));
			Assert.Equal("if a&lt;b &amp;&amp; c&gt;d then &lt;i&gt;", RtfHelper.ToHtml(markup));
			Assert.NotNull(rtfHelper);
			Application.Shutdown();
		}

		[Fact]
		public void UsageEventsGoToTheAnalyticsEndpointAndLinksCarryTheCampaign()
		{
			Program.Start(null);
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var received = Task.Run(() =>
			{
				using (var client = listener.AcceptTcpClient())
				using (var stream = client.GetStream())
				{
					var reader = new StreamReader(stream, Encoding.UTF8);
					var request = new StringBuilder(reader.ReadLine());
					string line;
					var length = 0;
					while (!string.IsNullOrEmpty(line = reader.ReadLine()))
					{
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						{
							length = int.Parse(line.Substring(15).Trim(), CultureInfo.InvariantCulture);
						}
					}

					var body = new char[length];
					reader.ReadBlock(body, 0, length);
					var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					stream.Write(answer, 0, answer.Length);
					return request.Append(' ').Append(body).ToString();
				}
			});

			AnalyticsClient.Endpoint = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/events");
			OptionManager.Options.ShareUsageData = true;
			AnalyticsManager.Initialize();
			AnalyticsManager.AddApplicationStartEvent();
			Assert.True(received.Wait(10000));
			Assert.StartsWith("POST /events HTTP/1.1", received.Result);
			Assert.Contains("\"Kind\":\"General\"", received.Result);
			AnalyticsClient.Endpoint = null;
			OptionManager.Options.ShareUsageData = false;
			listener.Stop();

			var url = new Uri(TrackingManager.CreateUrl("https://daldevel.net/support", TrackingManager.CampaignHelp));
			Assert.Equal("rdm.daldevel.net", url.Host);
			Assert.Equal("?campaign=help", url.Query);
			Assert.Contains("daldevel.net/support", url.AbsolutePath);
			Application.Shutdown();
		}

		[Fact]
		public void AFileIsExtractedFromAXarArchiveThroughTheXarProgram()
		{
			Program.Start(null);
			// A quote in the archive's name.
			var folder = Path.Combine(Path.GetTempPath(), "rdm-xar-" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(folder, "Contents"));
			File.WriteAllText(Path.Combine(folder, "Contents", "Info.plist"), "<plist>1.2.3</plist>");
			var archive = Path.Combine(folder, "Ann's package.xar");
			using (var bsdtar = Process.Start(new ProcessStartInfo("bsdtar", "--format xar -cf \"" + archive + "\" Contents") { WorkingDirectory = folder, UseShellExecute = false }))
			{
				bsdtar.WaitForExit();
			}

			var stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "xar"));
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
			try
			{
				var extracted = XarHelper.ExtractFileFromXarFile(archive, "Contents/Info.plist", out var tempDirectory);
				Assert.Equal("<plist>1.2.3</plist>", File.ReadAllText(extracted));
				Assert.StartsWith(tempDirectory, extracted);
				Assert.Null(XarHelper.ExtractFileFromXarFile(archive, "Contents/Missing.plist", out tempDirectory));
				Assert.Null(XarHelper.ExtractFileFromXarFile(Path.Combine(folder, "none.xar"), "Contents/Info.plist", out tempDirectory));
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(folder, true);
			}

			Application.Shutdown();
		}

		[Fact]
		public void TheLogKeepsInfoAndErrorsAndTheErrorReportCarriesTheDiagnostic()
		{
			Program.Start(null);
			var marker = Guid.NewGuid().ToString();

			Kernel.LogService.LogInfo("started " + marker);
			Kernel.LogService.LogSilentError(new InvalidOperationException("failed " + marker));
			var log = File.ReadAllText(FileManager.LogFileName);
			Assert.Contains("[Info] started " + marker, log);
			Assert.Contains("failed " + marker, log);

			var report = ErrorManager.GetErrorReportContent("It stopped " + marker, true);
			Assert.Contains("It stopped " + marker, report);
			Assert.False(string.IsNullOrWhiteSpace(DiagnosticManager.CreateDiagnosticReport()));
			Application.Shutdown();
		}

		[Fact]
		public void TheLanguageSavedInTheOptionsIsTheCultureAtTheNextStart()
		{
			var culture = Thread.CurrentThread.CurrentCulture;
			Program.Start(null);
			// The short, lower-case name.
			OptionManager.Options.CurrentLanguage = "fr";
			OptionManager.SaveOptions();
			Application.Shutdown();

			Program.Start(null);
			Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
			Assert.Equal("Canada", CountryManager.GetCountryName("ca"));
			Assert.Equal("CA", CountryManager.GetCountryCode("canada"));
			Assert.Equal("dd/MM/yyyy", LocalizationManager.CurrentDateFormat);

			OptionManager.Options.CurrentLanguage = string.Empty;
			OptionManager.SaveOptions();
			Application.Shutdown();
			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;
		}
	}
}
