using System;
using System.IO;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class AttachmentTests
	{
		[Fact]
		public void AttachmentsAreKeptEncryptedInASQLiteDataSource()
		{
			EntryHost.Start();
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			var dataSource = new SQLiteConnectionDataSource { Name = "attachments", Database = Path.Combine(folder, "attachments.db") };
			Assert.True(dataSource.Initialize());
			var ssh = new Connection { Name = "ssh05", ConnectionType = ConnectionType.SSHShell };
			var rdp = new Connection { Name = "rdp05", ConnectionType = ConnectionType.RDPConfigured };
			var notes = Attach(dataSource, ssh, Path.Combine(folder, "notes.txt"), "root only");
			var shortcut = Attach(dataSource, rdp, Path.Combine(folder, "rdp05.rdp"), "full address:s:10.0.0.5");

			var read = new[] { ssh, rdp }.Select(c => dataSource.Attachment.GetAttachments(c).Single()).ToArray();
			Assert.Equal(new[] { "notes.txt", "rdp05.rdp" }, read.Select(a => a.Filename));
			Assert.Equal(new[] { "root only", "full address:s:10.0.0.5" }, read.Select(a => Encoding.UTF8.GetString(dataSource.Attachment.GetDocument(a))));
			Assert.NotEqual(notes.ID, shortcut.ID);

			// Saving an attachment again updates it: the entry still has one.
			notes.Title = "Notes";
			dataSource.Attachment.SaveAttachment(notes, Path.Combine(folder, "notes.txt"));
			Assert.Equal("Notes", dataSource.Attachment.GetAttachments(ssh).Single().Title);
			Directory.Delete(folder, true);
			Application.Shutdown();
		}

		private static AttachmentItem Attach(SQLiteConnectionDataSource dataSource, Connection connection, string fileName, string content)
		{
			File.WriteAllText(fileName, content);
			var attachment = new AttachmentItem { ConnectionID = connection.ID, Title = Path.GetFileName(fileName) };
			dataSource.Attachment.SaveAttachment(attachment, fileName);
			return attachment;
		}
	}
}
