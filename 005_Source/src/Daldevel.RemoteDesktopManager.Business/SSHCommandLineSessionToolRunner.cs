using System;
using System.IO;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Renci.SshNet;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs the command of the tool on the host of the session over SSH (SSH.NET), with the credentials of the session,
    /// once the user trusts the key of the server.
    /// </summary>
    public class SSHCommandLineSessionToolRunner : ISessionToolRunner
    {
        public ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection)
        {
            try
            {
                using (var client = new SshClient(CreateConnectionInfo(currentConnection)))
                {
                    client.HostKeyReceived += (sender, e) => e.CanTrust = UIService.ShowGenericModalMessageDialog(UIResources.gbNewFingerprint,
                        string.Format(MsgResources.SSHCheckFingerPrintWarning, client.ConnectionInfo.Host, BitConverter.ToString(e.FingerPrint).Replace('-', ':').ToLowerInvariant()),
                        DialogType.Question, new[] { UIResources.butCancel, UIResources.butNo, UIResources.butYes }) != Android.App.Result.Canceled;
                    client.Connect();
                    var command = client.RunCommand(sessionTool.Tools.CommandLine);
                    return new ToolExecuteResult { Success = command.ExitStatus == 0, Output = command.Result + command.Error };
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return new ToolExecuteResult { Output = ex.Message };
            }
        }

        /// <summary>
        /// The SSH server of the entry: its host and port, its user, and its private key (in the terminal settings) or password.
        /// </summary>
        public static ConnectionInfo CreateConnectionInfo(Connection connection)
        {
            var userName = ConnectionTypeManager.GetHostUserName(connection, false) ?? string.Empty;
            var port = ConnectionTypeManager.GetHostPort(connection);
            var key = connection.Terminal.ToPrivateKey();
            AuthenticationMethod authentication;
            if (key.PrivateKeyType == PrivateKeyType.Text || key.PrivateKeyType == PrivateKeyType.File)
            {
                var stream = key.PrivateKeyType == PrivateKeyType.Text ? (Stream)new MemoryStream(Encoding.UTF8.GetBytes(key.PrivateKeyData)) : File.OpenRead(key.PrivateKeyFileName);
                using (stream)
                {
                    authentication = new PrivateKeyAuthenticationMethod(userName, string.IsNullOrEmpty(key.PrivateKeyPassPhrase) ? new PrivateKeyFile(stream) : new PrivateKeyFile(stream, key.PrivateKeyPassPhrase));
                }
            }
            else
            {
                authentication = new PasswordAuthenticationMethod(userName, ConnectionTypeManager.GetHostPassword(connection, false) ?? string.Empty);
            }

            return new ConnectionInfo(ConnectionTypeManager.GetHost(connection), port > 0 ? port : 22, userName, authentication);
        }
    }
}
