// Stand-in for the maker's native protocols library (not available): an SFTP client handing on to SSH.NET.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Daldevel.Protocols
{
    /// <summary>
    /// An SFTP client (password or private key, through an HTTP or SOCKS proxy), over SSH.NET.
    /// </summary>
    public class SftpClient : DaldevelProtocolsClient
    {
        private Renci.SshNet.SftpClient client;

        public string ServerCommand { get; set; }

        public SecretString SshKeyPassword { get; set; }

        public string SshKeyPath { get; set; }

        /// <summary>
        /// Downloads the file into the buffer (as much of it as the buffer holds).
        /// </summary>
        public IntPtr Download(string remotePath, byte[] buffer)
        {
            return this.StartTransfer(ResultType.SftpDownload, () =>
            {
                using (var stream = new MemoryStream())
                {
                    this.client.DownloadFile(remotePath, stream);
                    Array.Copy(stream.GetBuffer(), buffer, Math.Min(buffer.Length, stream.Length));
                }

                return null;
            });
        }

        /// <summary>
        /// Lists the files of a folder.
        /// </summary>
        public IntPtr List(string remotePath)
        {
            return this.StartTransfer(ResultType.SftpList, () => this.client.ListDirectory(remotePath)
                .Where(f => f.IsRegularFile)
                .Select(f => (IDaldevelProtocolsResultListItem)new DaldevelProtocolsResultListItem(f.Name, f.Length, f.LastWriteTimeUtc))
                .ToArray());
        }

        public IntPtr Upload(byte[] data, string remotePath)
        {
            return this.StartTransfer(ResultType.SftpUpload, () =>
            {
                using (var stream = new MemoryStream(data))
                {
                    this.client.UploadFile(stream, remotePath, true);
                }

                return null;
            });
        }

        protected override void CloseSession()
        {
            this.client?.Disconnect();
            this.client?.Dispose();
            this.client = null;
        }

        protected override string OpenSession()
        {
            var user = this.User ?? string.Empty;
            AuthenticationMethod authentication;
            if (!string.IsNullOrEmpty(this.SshKeyPath))
            {
                PrivateKeyFile key;
                try
                {
                    key = new PrivateKeyFile(this.SshKeyPath, this.SshKeyPassword?.Reveal());
                }
                catch (SshPassPhraseNullOrEmptyException)
                {
                    // An encrypted key with no passphrase set: the user gives it.
                    key = new PrivateKeyFile(this.SshKeyPath, this.GetSecret(null, true, false));
                }

                authentication = new PrivateKeyAuthenticationMethod(user, key);
            }
            else
            {
                authentication = new PasswordAuthenticationMethod(user, this.GetSecret(this.Password, false, false) ?? string.Empty);
            }

            var port = this.Port > 0 ? this.Port : 22;
            var connectionInfo = this.ProxyType == ProxyType.None || string.IsNullOrEmpty(this.ProxyHost)
                ? new ConnectionInfo(this.Host, port, user, authentication)
                : new ConnectionInfo(this.Host, port, user, ToProxyTypes(this.ProxyType), this.ProxyHost, this.ProxyPort, this.ProxyUser, this.GetSecret(this.ProxyPassword, false, true), authentication);

            this.client = new Renci.SshNet.SftpClient(connectionInfo);
            if (this.TransferBufferSize > 0)
            {
                this.client.BufferSize = (uint)this.TransferBufferSize;
            }

            this.client.HostKeyReceived += (sender, e) =>
                e.CanTrust = this.IsSshServerTrusted(e.HostKeyName + " " + string.Join(":", e.FingerPrint.Select(b => b.ToString("x2"))));

            this.WriteLog(LogType.Command, "Connecting to " + this.Host + ":" + port);
            this.client.Connect();
            return this.client.WorkingDirectory;
        }

        protected override CompletionCode ToCompletionCode(Exception exception)
        {
            switch (exception)
            {
                case SshAuthenticationException _:
                case SftpPermissionDeniedException _:
                    return CompletionCode.PermissionDenied;
                case SftpPathNotFoundException _:
                    return CompletionCode.FileNotFound;
                case SshConnectionException _:
                case SocketException _:
                    return CompletionCode.ServerNotFound;
                case SshOperationTimeoutException _:
                    return CompletionCode.ConnectionTimeOut;
                default:
                    return base.ToCompletionCode(exception);
            }
        }

        private static ProxyTypes ToProxyTypes(ProxyType proxyType)
        {
            switch (proxyType)
            {
                case ProxyType.Socks4:
                    return ProxyTypes.Socks4;
                case ProxyType.Socks5:
                    return ProxyTypes.Socks5;
                case ProxyType.Http:
                case ProxyType.HTTP1_1:
                    return ProxyTypes.Http;
                default:
                    throw new NotSupportedException("Proxy not supported for SFTP: " + proxyType);
            }
        }
    }
}
