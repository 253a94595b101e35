using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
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
			// The host encodes the bitmap that the host program decoded from the entry's own image, a 1x1 PNG.
			EntryHost.Start((method, args) => method.Name == "ImageToBase64" && ((IBitmapWrapper)args[0]).Width == 1 ? "data:image/png;base64,iVBORw0KGgo=" : HostPrompt.DefaultAnswer(method, args));
			var entries = new List<Connection>
			{
				new Connection { Name = "ssh06", ConnectionType = ConnectionType.SSHShell, Host = "10.0.0.6", HostUserName = "root", HostPassword = "Pa55-ssh", Image = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==") },
				new Connection { Name = "rdp06", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.16", HostUserName = "administrator", HostPassword = "Pa55-rdp" }
			};

			var html = HtmlExportManager.Export(entries, "Servers", new HtmlExportParameters { IncludeConnectionPassword = true, Password = StringUtils.ToSecureString("export key") });

			foreach (var expected in new[] { "<style>body", "src=\"data:image/png;base64,iVBORw0KGgo=\"", "DecryptBlocks", "ssh06", "SSH Shell", "10.0.0.6", "root", "rdp06", "Microsoft Remote Desktop (RDP)", "10.0.0.16", "administrator", "encrypted-block" })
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
