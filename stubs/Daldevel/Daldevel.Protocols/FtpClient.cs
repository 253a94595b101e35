// Stand-in for the maker's native protocols library (not available): an FTP/FTPS client handing on to FluentFTP.
using System;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using FluentFTP;
using FluentFTP.Exceptions;
using FluentFTP.Proxy.SyncProxy;

namespace Daldevel.Protocols
{
    /// <summary>
    /// An FTP client (FTPS explicit or implicit, passive or active, through an HTTP or SOCKS proxy), over FluentFTP.
    /// </summary>
    public class FtpClient : DaldevelProtocolsClient
    {
        private FluentFTP.FtpClient client;

        public enum SecurityType
        {
            None,
            Explicit,
            Implicit
        }

        public bool IsControlChannelClear { get; set; }

        public bool IsDataChannelSecure { get; set; }

        public bool IsPassive { get; set; }

        public bool IsSslEnabled { get; set; }

        public bool IsTlsEnabled { get; set; }

        public SecurityType Security { get; set; }

        public SecretString SshKeyPassword { get; set; }

        public string SshKeyPath { get; set; }

        /// <summary>
        /// Downloads the file into the buffer (as much of it as the buffer holds).
        /// </summary>
        public IntPtr Download(string remotePath, byte[] buffer)
        {
            return this.StartTransfer(ResultType.FtpDownload, () =>
            {
                if (!this.client.DownloadBytes(out var data, remotePath))
                {
                    throw new InvalidOperationException("Download failed: " + remotePath);
                }

                Array.Copy(data, buffer, Math.Min(buffer.Length, data.Length));
                return null;
            });
        }

        /// <summary>
        /// Lists the files of a folder.
        /// </summary>
        public IntPtr List(string remotePath)
        {
            return this.StartTransfer(ResultType.FtpList, () => this.client.GetListing(remotePath)
                .Where(f => f.Type == FtpObjectType.File)
                .Select(f => (IDaldevelProtocolsResultListItem)new DaldevelProtocolsResultListItem(f.Name, f.Size, f.Modified))
                .ToArray());
        }

        public IntPtr Upload(byte[] data, string remotePath)
        {
            return this.StartTransfer(ResultType.FtpUpload, () =>
            {
                if (this.client.UploadBytes(data, remotePath, FtpRemoteExists.Overwrite, true) != FtpStatus.Success)
                {
                    throw new InvalidOperationException("Upload failed: " + remotePath);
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
            if (this.ProxyType == ProxyType.Ssh)
            {
                throw new NotSupportedException("FTP over an SSH tunnel is not supported by this client");
            }

            var credentials = new NetworkCredential(this.User ?? "anonymous", this.GetSecret(this.Password, false, false) ?? string.Empty);
            var port = this.Port > 0 ? this.Port : this.Security == SecurityType.Implicit ? 990 : 21;

            this.client = this.CreateClient(credentials, port);
            this.client.Config.EncryptionMode = this.Security == SecurityType.Explicit ? FtpEncryptionMode.Explicit
                : this.Security == SecurityType.Implicit ? FtpEncryptionMode.Implicit
                : FtpEncryptionMode.None;
            this.client.Config.DataConnectionEncryption = this.IsDataChannelSecure;
            this.client.Config.SslProtocols = this.IsTlsEnabled ? SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls : SslProtocols.None;
            this.client.Config.DataConnectionType = this.IsPassive ? FtpDataConnectionType.AutoPassive : FtpDataConnectionType.AutoActive;
            if (this.TransferBufferSize > 0)
            {
                this.client.Config.TransferChunkSize = this.TransferBufferSize;
            }

            this.client.ValidateCertificate += (control, e) => e.Accept = this.IsCertificateAccepted(e.Certificate, e.PolicyErrors);
            this.client.LegacyLogger = (level, text) => this.WriteLog(LogType.Information, text);

            this.client.Connect();
            return this.client.GetWorkingDirectory();
        }

        protected override CompletionCode ToCompletionCode(Exception exception)
        {
            if (exception is FtpAuthenticationException)
            {
                return CompletionCode.PermissionDenied;
            }

            if (exception is FtpCommandException command && command.CompletionCode == "550")
            {
                return CompletionCode.FileNotFound;
            }

            return base.ToCompletionCode(exception.InnerException ?? exception);
        }

        private FluentFTP.FtpClient CreateClient(NetworkCredential credentials, int port)
        {
            if (this.ProxyType == ProxyType.None || string.IsNullOrEmpty(this.ProxyHost))
            {
                return new FluentFTP.FtpClient(this.Host, credentials, port);
            }

            var profile = new FtpProxyProfile
            {
                ProxyHost = this.ProxyHost,
                ProxyPort = this.ProxyPort,
                ProxyCredentials = string.IsNullOrEmpty(this.ProxyUser) ? null : new NetworkCredential(this.ProxyUser, this.GetSecret(this.ProxyPassword, false, true)),
                FtpHost = this.Host,
                FtpPort = port,
                FtpCredentials = credentials
            };

            switch (this.ProxyType)
            {
                case ProxyType.Socks4:
                    return new FtpClientSocks4Proxy(profile);
                case ProxyType.Socks4A:
                    return new FtpClientSocks4aProxy(profile);
                case ProxyType.Socks5:
                    return new FtpClientSocks5Proxy(profile);
                default:
                    return new FtpClientHttp11Proxy(profile);
            }
        }

        public new class TransferProgress : Protocols.TransferProgress
        {
        }
    }
}
