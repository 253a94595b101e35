using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class SessionToolTests
	{
		[Fact]
		public void SessionToolsRunOnTheSessionOrSayTheyAreNotSupported()
		{
			var prompts = EntryHost.Start();
			var key = DebianServer.NewSshKey();
			using (var sshd = DebianServer.Sftp(key.PublicKey))
			{
				var session = new Connection { Name = "web01", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostPort = sshd.Port, HostUserName = Environment.UserName };
				session.Terminal.PrivateKeyType = PrivateKeyType.Text;
				session.Terminal.PrivateKeyData = key.PrivateKey;
				var local = Tool(SessionToolConnectionType.CommandLine, "echo local $HOST$");
				var remote = Tool(SessionToolConnectionType.SSHCommandLine, "echo remote $(whoami)");

				var localResult = SessionToolTypeManager.Run(SessionToolTypeManager.Prepare(local, session), session);
				var remoteResult = SessionToolTypeManager.Run(SessionToolTypeManager.Prepare(remote, session), session);

				Assert.Equal(new object[] { true, "local 127.0.0.1", true, "remote " + Environment.UserName },
					new object[] { localResult.Success, localResult.Output.Trim(), remoteResult.Success, remoteResult.Output.Trim() });

				// PsExec is a Windows tool: the user is told it is not supported here.
				var psexec = SessionToolTypeManager.Run(Tool(SessionToolConnectionType.PSExec, "ipconfig"), session);
				Assert.False(psexec.Success);
				Assert.Equal("ShowMessage", prompts.Last());
			}

			Application.Shutdown();
		}

		private static Connection Tool(SessionToolConnectionType type, string commandLine)
		{
			var tool = new Connection { Name = type.ToString(), ConnectionType = ConnectionType.Tool };
			tool.Tools.ConnectionType = type;
			tool.Tools.CommandLine = commandLine;
			return tool;
		}
	}
}
