using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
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
			var trust = Android.App.Result.Canceled;
			var prompts = EntryHost.Start((method, args) => method.Name == "ShowGenericModalMessageDialog" ? trust : HostPrompt.DefaultAnswer(method, args));
			var key = DebianServer.NewSshKey();
			using (var sshd = DebianServer.Sftp(key.PublicKey))
			{
				var session = new Connection { Name = "web01", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostPort = sshd.Port, HostUserName = Environment.UserName };
				session.Terminal.PrivateKeyType = PrivateKeyType.Text;
				session.Terminal.PrivateKeyData = key.PrivateKey;
				var local = Tool(SessionToolConnectionType.CommandLine, "echo local $HOST$");
				var remote = Tool(SessionToolConnectionType.SSHCommandLine, "echo remote $(whoami)");

				// The server's key is shown to the user, and the command does not run on a server the user does not trust.
				Assert.False(SessionToolTypeManager.Run(SessionToolTypeManager.Prepare(remote, session), session).Success);
				Assert.Equal("ShowGenericModalMessageDialog", prompts.Last());
				trust = Android.App.Result.Ok;

				var localResult = SessionToolTypeManager.Run(SessionToolTypeManager.Prepare(local, session), session);
				var remoteResult = SessionToolTypeManager.Run(SessionToolTypeManager.Prepare(remote, session), session);

				Assert.Equal(new object[] { true, "local 127.0.0.1", true, "remote " + Environment.UserName },
					new object[] { localResult.Success, localResult.Output.Trim(), remoteResult.Success, remoteResult.Output.Trim() });

				// PsExec is a Windows tool: the user is told it is not supported here.
				var psexec = SessionToolTypeManager.Run(Tool(SessionToolConnectionType.PSExec, "ipconfig"), session);
				Assert.False(psexec.Success);
				Assert.Equal("ShowMessage", prompts.Last());

				// A quick script is offered when every selected entry is a session that takes one.
				Assert.Equal(QuickScriptActionState.Enabled, ConnectionManager.CanExecuteQuickScript(new[] { session }));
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
