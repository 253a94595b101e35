// Stand-in for the maker's native protocols library (not available): what its clients share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Daldevel.Protocols
{
    /// <summary>
    /// The settings, connection state, events and transfer book-keeping of a client. Commands run one after the
    /// other on a background queue; each transfer is known by the ID its command returned.
    /// </summary>
    public abstract class DaldevelProtocolsClient : IDaldevelProtocolsClient
    {
        private readonly object sync = new object();
        private readonly Dictionary<IntPtr, TransferProgress> running = new Dictionary<IntPtr, TransferProgress>();
        private readonly List<IDaldevelProtocolsResult> completed = new List<IDaldevelProtocolsResult>();
        private Task queue = Task.FromResult(0);
        private long lastId;

        public event EventHandler Completed;

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public event LogEventHandler Log;

        public event SecretRequestedEventHandler PassphraseRequested;

        public event SecretRequestedEventHandler PasswordRequested;

        public event SecretRequestedEventHandler ProxyPasswordRequested;

        public event SshServerAuthenticationEventHandler SshServerAuthenticationRequested;

        public event SslCertificateVerifyEventHandler SslCertificateVerify;

        public CompletionCode DisconnectionReason { get; private set; }

        public string HomeDir { get; private set; }

        public string Host { get; set; }

        public bool IsCommandReplyLogEnabled { get; set; }

        public SecretString Password { get; set; }

        public int Port { get; set; }

        public string ProxyHost { get; set; }

        public SecretString ProxyPassword { get; set; }

        public int ProxyPort { get; set; }

        public ProxyType ProxyType { get; set; }

        public string ProxyUser { get; set; }

        public ConnectionState State { get; private set; }

        public int TransferBufferSize { get; set; }

        public string User { get; set; }

        public short VerboseLevel { get; set; }

        public void Abort(IntPtr transferId)
        {
            lock (this.sync)
            {
                this.running.Remove(transferId);
                this.completed.RemoveAll(r => r.Id == transferId);
            }
        }

        /// <summary>
        /// Starts connecting; Success means the connection is under way and Connected or Disconnected will follow.
        /// </summary>
        public CompletionCode Connect()
        {
            if (string.IsNullOrEmpty(this.Host))
            {
                return CompletionCode.ServerNotFound;
            }

            if (this.State != ConnectionState.Disconnected)
            {
                return CompletionCode.Success;
            }

            this.State = ConnectionState.Connecting;
            this.Enqueue(() =>
            {
                try
                {
                    this.HomeDir = this.OpenSession();
                    this.State = ConnectionState.Connected;
                    this.WriteLog(LogType.Information, "Connected to " + this.Host);
                    this.Connected?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    this.WriteLog(LogType.Error, ex.Message);
                    this.SetDisconnected(this.ToCompletionCode(ex));
                }
            });

            return CompletionCode.Success;
        }

        public void Disconnect()
        {
            this.Enqueue(() =>
            {
                if (this.State == ConnectionState.Disconnected)
                {
                    return;
                }

                try
                {
                    this.CloseSession();
                }
                catch (Exception ex)
                {
                    this.WriteLog(LogType.Error, ex.Message);
                }

                this.SetDisconnected(CompletionCode.Success);
            });
        }

        public IDaldevelProtocolsResult GetCompletedTransfer(IntPtr transferId)
        {
            lock (this.sync)
            {
                var result = this.completed.FirstOrDefault(r => r.Id == transferId);
                if (result != null)
                {
                    this.completed.Remove(result);
                    this.running.Remove(transferId);
                }

                return result;
            }
        }

        /// <summary>
        /// Takes the finished transfers not taken yet, the oldest first; a single result with Id zero when there is none.
        /// </summary>
        public IDaldevelProtocolsResult[] GetCompletedTransfers()
        {
            lock (this.sync)
            {
                if (this.completed.Count == 0)
                {
                    return new IDaldevelProtocolsResult[] { new DaldevelProtocolsResult(IntPtr.Zero, ResultType.None, CompletionCode.Error, null) };
                }

                var results = this.completed.ToArray();
                this.completed.Clear();
                foreach (var result in results)
                {
                    this.running.Remove(result.Id);
                }

                return results;
            }
        }

        public ITransferProgress PeekTransferProgress(IntPtr transferId)
        {
            lock (this.sync)
            {
                return this.running.TryGetValue(transferId, out var progress) ? progress : null;
            }
        }

        /// <summary>
        /// Ends the session; called on the queue.
        /// </summary>
        protected abstract void CloseSession();

        /// <summary>
        /// Connects and logs in, on the queue; returns the home directory.
        /// </summary>
        protected abstract string OpenSession();

        /// <summary>
        /// The secret the setting holds, else the one the user gives (null when none).
        /// </summary>
        protected string GetSecret(SecretString setting, bool isPassphrase, bool isProxy)
        {
            if (setting == null)
            {
                var handler = isProxy ? this.ProxyPasswordRequested : isPassphrase ? this.PassphraseRequested : this.PasswordRequested;
                setting = handler?.Invoke(this);
            }

            return setting?.Reveal();
        }

        /// <summary>
        /// Whether to trust the SSH server with this key fingerprint: the user decides; with nobody to ask, it is trusted.
        /// </summary>
        protected bool IsSshServerTrusted(string fingerprint)
        {
            var handler = this.SshServerAuthenticationRequested;
            if (handler == null)
            {
                return true;
            }

            var response = handler(this, SshServerAuthenticationCode.UnknownServer, fingerprint);
            return response != SshServerAuthenticationResponse.Drop && response != SshServerAuthenticationResponse.DoNotConnect;
        }

        /// <summary>
        /// Whether to accept the server certificate: yes when it verifies, else the user decides (no when nobody to ask).
        /// </summary>
        protected bool IsCertificateAccepted(X509Certificate certificate, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }

            var code = (errors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0 ? SslCertificateVerifyCode.NotAvailable
                : (errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0 ? SslCertificateVerifyCode.NameMismatch
                : SslCertificateVerifyCode.Untrusted;

            var handler = this.SslCertificateVerify;
            return handler != null && handler(this, code, certificate) == SslCertificateVerifyResponse.Accept;
        }

        /// <summary>
        /// Queues a transfer and returns its ID; its result waits in the completed transfers, and Completed is raised.
        /// </summary>
        protected IntPtr StartTransfer(ResultType type, Func<IDaldevelProtocolsResultListItem[]> work)
        {
            var id = new IntPtr(Interlocked.Increment(ref this.lastId));
            var progress = new TransferProgress();
            lock (this.sync)
            {
                this.running.Add(id, progress);
            }

            this.Enqueue(() =>
            {
                IDaldevelProtocolsResult result;
                try
                {
                    result = this.State == ConnectionState.Connected
                        ? new DaldevelProtocolsResult(id, type, CompletionCode.Success, work())
                        : new DaldevelProtocolsResult(id, type, CompletionCode.NotConnected, null);
                }
                catch (Exception ex)
                {
                    this.WriteLog(LogType.Error, ex.Message);
                    result = new DaldevelProtocolsResult(id, type, this.ToCompletionCode(ex), null);
                }

                lock (this.sync)
                {
                    if (!this.running.ContainsKey(id))
                    {
                        return;
                    }

                    progress.Completed = true;
                    this.completed.Add(result);
                }

                this.Completed?.Invoke(this, EventArgs.Empty);
            });

            return id;
        }

        /// <summary>
        /// The code that tells why a command failed.
        /// </summary>
        protected virtual CompletionCode ToCompletionCode(Exception exception)
        {
            switch (exception)
            {
                case TimeoutException _:
                    return CompletionCode.ConnectionTimeOut;
                case System.Net.Sockets.SocketException _:
                    return CompletionCode.ServerNotFound;
                case UnauthorizedAccessException _:
                    return CompletionCode.PermissionDenied;
                case System.IO.FileNotFoundException _:
                    return CompletionCode.FileNotFound;
                case WebException web when web.Response is HttpWebResponse response:
                    return response.StatusCode == HttpStatusCode.NotFound ? CompletionCode.FileNotFound
                        : response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden ? CompletionCode.PermissionDenied
                        : CompletionCode.Error;
                case WebException web when web.Status == WebExceptionStatus.NameResolutionFailure || web.Status == WebExceptionStatus.ConnectFailure:
                    return CompletionCode.ServerNotFound;
                case WebException web when web.Status == WebExceptionStatus.Timeout:
                    return CompletionCode.ConnectionTimeOut;
                default:
                    return CompletionCode.Error;
            }
        }

        protected void WriteLog(LogType type, string text)
        {
            if (this.IsCommandReplyLogEnabled)
            {
                this.Log?.Invoke(this, type, text);
            }
        }

        private void Enqueue(Action action)
        {
            lock (this.sync)
            {
                this.queue = this.queue.ContinueWith(_ => action(), TaskScheduler.Default);
            }
        }

        private void SetDisconnected(CompletionCode reason)
        {
            this.DisconnectionReason = reason;
            this.State = ConnectionState.Disconnected;
            this.Disconnected?.Invoke(this, EventArgs.Empty);
        }
    }
}
