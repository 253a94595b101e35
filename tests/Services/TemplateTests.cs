using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class TemplateTests
	{
		[Fact]
		public void NewEntriesAreMadeFromTheTemplatesOfTheirType()
		{
			// The user sets the port and the user name in the editor of the default SSH template.
			var port = 2222;
			EntryHost.Start((method, args) =>
			{
				if (method.Name != "ShowConnectionEditor")
				{
					return HostPrompt.DefaultAnswer(method, args);
				}

				var edited = ((ConnectionEditorParameters)args[0]).Connection;
				edited.HostPort = port;
				edited.HostUserName = "deploy";
				return new ConnectionEditorResult { Edited = true };
			});
			var sshType = ConnectionTypeManager.GetTypeID(ConnectionType.SSHShell, null);
			var rdpTemplate = new Connection { Name = "Admin RDP", TemplateName = "Admin RDP", ConnectionType = ConnectionType.RDPConfigured, HostUserName = "administrator" };

			Assert.True(TemplateManager.EditDefaultTypeTemplate(sshType, null));
			TemplateManager.AddLocalTemplate(rdpTemplate);
			var ssh = ConnectionManager.CreateConnectionInstance(ConnectionType.SSHShell, true);
			var rdp = TemplateManager.CreateFromTemplate(rdpTemplate.ID.ToString(), false);

			Assert.Equal(new object[] { ConnectionType.SSHShell, 2222, "deploy" }, new object[] { ssh.ConnectionType, ssh.HostPort, ssh.HostUserName });
			Assert.Equal(new object[] { ConnectionType.RDPConfigured, "administrator", rdpTemplate.ID.ToString() }, new object[] { rdp.ConnectionType, rdp.HostUserName, rdp.TemplateSourceID });
			Assert.NotEqual(rdpTemplate.ID, rdp.ID);

			// A sub-template edited afterwards has its own file and leaves the default template as it was.
			port = 2200;
			Assert.True(TemplateManager.EditDefaultTypeTemplate(sshType, "Jump"));
			Assert.Equal(new[] { 2222, 2200 }, new[] { ConnectionManager.CreateConnectionInstance(ConnectionType.SSHShell, true).HostPort, TemplateManager.CreateDefaultTypeTemplate(sshType, "Jump", true, string.Empty).HostPort });

			// A template that is gone makes no entry.
			TemplateManager.RemoveLocalTemplate(rdpTemplate);
			TemplateManager.ResetDefaultTypeTemplate(sshType);
			Assert.Null(TemplateManager.CreateFromTemplate(rdpTemplate.ID.ToString(), false));
			Application.Shutdown();
		}
	}
}
