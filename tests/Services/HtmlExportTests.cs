using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class HtmlExportTests
	{
		[Fact]
		public void TheHtmlExportShowsEachEntryWithItsPasswordEncrypted()
		{
			EntryHost.Start(null);
			var image = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
			var entries = new List<Connection>
			{
				new Connection { Name = "ssh06", ConnectionType = ConnectionType.SSHShell, Host = "10.0.0.6", HostUserName = "root", HostPassword = "Pa55-ssh", Image = image },
				new Connection { Name = "rdp06", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.16", HostUserName = "administrator", HostPassword = "Pa55-rdp" }
			};

			var html = HtmlExportManager.Export(entries, "Servers", new HtmlExportParameters { IncludeConnectionPassword = true, Password = StringUtils.ToSecureString("export key") });

			// The entry's own image, a 1x1 PNG, as the program encoded it: the same pixel is read back from the HTML.
			var source = Regex.Match(html, "src=\"data:image/png;base64,([^\"]+)\"").Groups[1].Value;
			using (var exported = new Bitmap(new MemoryStream(System.Convert.FromBase64String(source))))
			using (var original = new Bitmap(new MemoryStream(image)))
			{
				Assert.Equal(original.GetPixel(0, 0), exported.GetPixel(0, 0));
			}

			foreach (var expected in new[] { "<style>body", "DecryptBlocks", "ssh06", "SSH Shell", "10.0.0.6", "root", "rdp06", "Microsoft Remote Desktop (RDP)", "10.0.0.16", "administrator", "encrypted-block" })
			{
				Assert.Contains(expected, html);
			}

			Assert.DoesNotContain("Pa55", html);

			// Without an export password, the passwords are not written in clear.
			html = HtmlExportManager.Export(entries, "Servers", new HtmlExportParameters { IncludeConnectionPassword = true });
			Assert.Contains("administrator", html);
			Assert.DoesNotContain("Pa55", html);
			Application.Shutdown();
		}
	}
}
