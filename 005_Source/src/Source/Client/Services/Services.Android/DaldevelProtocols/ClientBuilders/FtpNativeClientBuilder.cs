/*
 * Copies an FtpConnection's settings into properties once, in the constructor, and later turns
 * them into a configured FtpClient. When a private key is present, the constructor writes it to a
 * temporary file through PrivateKeyManager and keeps that file's path for the SSH tunnel.
 * ProtocolConnection() creates a new FtpClient and passes it to the overload. The overload sets
 * the host, credentials and transfer options, then either an SSH tunnel or a proxy, then the
 * SSL/TLS settings. No connect call is made here; the caller receives the configured client.
 */
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Protocols;


namespace Daldevel.RemoteDesktopManager.DaldevelProtocols.ClientBuilders

{
	/// <summary>
	/// Overrides ProtocolConnection from BaseClientBuilder; each public property is a plain get/set
	/// over its backing field, so callers may change any value between construction and building
	/// the client.
	/// </summary>
	public class FtpNativeClientBuilder : BaseClientBuilder
	{
		
		private bool _ClearCommandChannel;
		public bool ClearCommandChannel { get => _ClearCommandChannel; set => _ClearCommandChannel = value; }

		private bool _CommandReplyLogEnabled;
		public bool CommandReplyLogEnabled { get => _CommandReplyLogEnabled; set => _CommandReplyLogEnabled = value; }

		/// <summary>
		/// Holds the connection's raw PrivateKeyData as given, beside the temporary key file path
		/// kept in SshKeyFileName.
		/// </summary>
		private string _Data;
		public string Data { get => _Data; set => _Data = value; }

		private bool _DoPrompt;
		public bool DoPrompt { get => _DoPrompt; set => _DoPrompt = value; }

		private string _FileName;
		public string FileName { get => _FileName; set => _FileName = value; }

		FtpProxyType _FtpProxyType;
		public FtpProxyType FtpProxyType { get => _FtpProxyType; set => _FtpProxyType = value; }

		private string _Hostname;
		public string Hostname { get => _Hostname; set => _Hostname = value; }

		private bool _IsTransferAscii;
		public bool IsTransferAscii { get => _IsTransferAscii; set => _IsTransferAscii = value; }

		private bool _PassiveMode;
		public bool PassiveMode { get => _PassiveMode; set => _PassiveMode = value; }

		private string _Password;
		public string Password { get => _Password; set => _Password = value; }

		private int _Port;
		public int Port { get => _Port; set => _Port = value; }

		private string _PrivateKeyPassPhrase;
		public string PrivateKeyPassPhrase { get => _PrivateKeyPassPhrase; set => _PrivateKeyPassPhrase = value; }

		private PrivateKeyType _PrivateKeyType;
		public PrivateKeyType PrivateKeyType { get => _PrivateKeyType; set => _PrivateKeyType = value; }

		private bool _PromptForPassword;
		public bool PromptForPassword { get => _PromptForPassword; set => _PromptForPassword = value; }


		private string _ProxyHost;
		public string ProxyHost { get => _ProxyHost; set => _ProxyHost = value; }

		private string _ProxyPassword;
		public string ProxyPassword { get => _ProxyPassword; set => _ProxyPassword = value; }

		private int _ProxyPort;
		public int ProxyPort { get => _ProxyPort; set => _ProxyPort = value; }

		private string _ProxyUser;
		public string ProxyUser { get => _ProxyUser; set => _ProxyUser = value; }

		private bool _SecureTransfers;
		public bool SecureTransfers { get => _SecureTransfers; set => _SecureTransfers = value; }

		private FtpSecurityType _SecurityType;
		public FtpSecurityType SecurityType { get => _SecurityType; set => _SecurityType = value; }

		private string _SshHostname;
		public string SshHostname { get => _SshHostname; set => _SshHostname = value; }

		private string _SshKeyFileName;
		public string SshKeyFileName { get => _SshKeyFileName; set => _SshKeyFileName = value; }

		private string _SshKeyPassPhrase;
		public string SshKeyPassPhrase { get => _SshKeyPassPhrase; set => _SshKeyPassPhrase = value; }

		private string _SshPassword;
		public string SshPassword { get => _SshPassword; set => _SshPassword = value; }

		private int _SshPort;
		public int SshPort { get => _SshPort; set => _SshPort = value; }

		private string _SshUsername;
		public string SshUsername { get => _SshUsername; set => _SshUsername = value; }

		private bool _SSL;
		public bool SSL { get => _SSL; set => _SSL = value; }

		private string _StartingLocation;
		public string StartingLocation { get => _StartingLocation; set => _StartingLocation = value; }

		private bool _TLS;
		public bool TLS { get => _TLS; set => _TLS = value; }

		private bool _UseFtpOverSsh;
		public bool UseFtpOverSsh { get => _UseFtpOverSsh; set => _UseFtpOverSsh = value; }

		private bool _UseProxy;
		public bool UseProxy { get => _UseProxy; set => _UseProxy = value; }

		private string _Username;
		public string Username { get => _Username; set => _Username = value; }

		/// <summary>
		/// Stored as short because the constructor narrows the connection's VerboseLevel with a
		/// cast before it is handed to FtpClient.VerboseLevel.
		/// </summary>
		private short _VerboseLevel;
		public short VerboseLevel { get => _VerboseLevel; set => _VerboseLevel = value; }

		/// <summary>
		/// SshKeyPassPhrase and PrivateKeyPassPhrase are both filled from the connection's
		/// PrivateKeyPassPhrase, so either one carries the same value.
		/// </summary>
		public FtpNativeClientBuilder(FtpConnection ftpconnection)
		{
			Hostname = ftpconnection.Host;
			SshHostname = ftpconnection.FtpSshHost;
			SshPort = ftpconnection.FtpSshPort;
			SshUsername = ftpconnection.FtpSshUserName;
			SshPassword = ftpconnection.FtpSshPassword;
			SshKeyPassPhrase = ftpconnection.PrivateKeyPassPhrase;

			Username = ftpconnection.UserName;
			Password = ftpconnection.Password;
			Port = ftpconnection.Port;

			TLS = ftpconnection.TLS;
			SSL = ftpconnection.SSL;
			SecureTransfers = ftpconnection.SecureTransfers;

			this.SecurityType = ftpconnection.SecurityType;
			// True only for FtpTransferType.Ascii; every other transfer type yields false.
			IsTransferAscii = ftpconnection.TransferType == FtpTransferType.Ascii;
			PassiveMode = ftpconnection.PassiveMode;
			this.PrivateKeyType = ftpconnection.PrivateKeyType;
			Data = ftpconnection.PrivateKeyData;
			
			CommandReplyLogEnabled = ftpconnection.CommandReplyLogEnabled;
			
			ClearCommandChannel = ftpconnection.ClearCommandChannel;
			UseFtpOverSsh = ftpconnection.UseFtpOverSsh;

			PromptForPassword = ftpconnection.AlwaysAskForPassword;

			VerboseLevel = (short)ftpconnection.VerboseLevel;
			StartingLocation = ftpconnection.Directory;

			// The default PrivateKeyType value counts as no key, which skips the temporary file
			// and leaves SshKeyFileName null.
			if (ftpconnection.PrivateKeyType != default(PrivateKeyType))
			{
				var privateKeyPath = PrivateKeyManager.CreateTemporaryPrivateKeyFile(ftpconnection.PrivateKeyType, ftpconnection.PrivateKeyData, ftpconnection.PrivateKeyFileName);
				// The key path is adopted only if a non-empty path came back and the file exists
				// on disk; otherwise PrivateKeyType keeps the value copied from the connection.
				if (!string.IsNullOrEmpty(privateKeyPath) && System.IO.File.Exists(privateKeyPath))
				{
					// Overwrites the PrivateKeyType copied earlier, because the key now lives in a
					// file whose path is stored in SshKeyFileName.
					PrivateKeyType = PrivateKeyType.Path;
					SshKeyFileName = privateKeyPath;
					
				}
			}
			
			PrivateKeyPassPhrase = ftpconnection.PrivateKeyPassPhrase;
			
			UseProxy = ftpconnection.UseProxy;
			this.FtpProxyType = ftpconnection.ProxyType;
			ProxyHost = ftpconnection.ProxyUrl;
			ProxyPort = ftpconnection.ProxyPort;
			ProxyUser = ftpconnection.ProxyUserName;
			ProxyPassword = ftpconnection.ProxyPassword;


		}

		/// <summary>
		/// Builds each client from a new FtpClient, so settings from an earlier call do not carry
		/// over.
		/// </summary>
		public override IDaldevelProtocolsClient ProtocolConnection()
		{
			var ftpClient = new FtpClient();
			return this.ProtocolConnection(ftpClient);
					
		}

		/// <summary>
		/// Writes the builder's settings onto the given client and returns that same instance, so a
		/// caller can supply a client it has prepared.
		/// </summary>
		public IDaldevelProtocolsClient ProtocolConnection(FtpClient ftpClient)
		{
			// A transfer buffer of 16 * 1024 = 16384 bytes.
			ftpClient.TransferBufferSize = 16 * 1024;
			ftpClient.Host = this.Hostname;
			ftpClient.Port = this.Port;
			ftpClient.User = this.Username;

			// A null or empty password leaves ftpClient.Password as it was rather than setting an
			// empty secret.
			if (!string.IsNullOrEmpty(this.Password))
			{
				SecretString pwd = SecretStringUtils.FromString(this.Password);
				ftpClient.Password = pwd;
			}

			ftpClient.IsPassive = this.PassiveMode;
			ftpClient.VerboseLevel = this.VerboseLevel;
			ftpClient.IsCommandReplyLogEnabled = this.CommandReplyLogEnabled;

			// The SSH tunnel takes precedence: when UseFtpOverSsh is true, UseProxy and every
			// Proxy* property are ignored.
			if (this.UseFtpOverSsh)
			{
				// FTP over SSH tunnel.
				ftpClient.ProxyType = ProxyType.Ssh;
				ftpClient.ProxyHost = this.SshHostname;
				// A port of 0 means unset and becomes 22; for example, SshPort 2222 is kept as
				// 2222.
				ftpClient.ProxyPort = this.SshPort == 0 ? 22 : this.SshPort;
				ftpClient.ProxyUser = this.SshUsername;

				if (!string.IsNullOrEmpty(this.SshPassword))
				{
					SecretString pwd = SecretStringUtils.FromString(this.SshPassword);
					ftpClient.ProxyPassword = pwd;



				}

				// Assigned even when no key file was created, in which case the path is null.
				ftpClient.SshKeyPath = this.SshKeyFileName;

				if (!string.IsNullOrEmpty(this.SshKeyPassPhrase))
				{
					SecretString passphaswd = SecretStringUtils.FromString(this.SshKeyPassPhrase);
					ftpClient.SshKeyPassword = passphaswd;
				}


			}
			else if (this.UseProxy)
			{
				// Host, password, port and user are copied before the type is chosen, so they are
				// set even for a FtpProxyType matched by none of the branches below, which leave
				// ftpClient.ProxyType unset.
				ftpClient.ProxyHost = this.ProxyHost;

				if (!string.IsNullOrEmpty(this.ProxyPassword))
				{
					SecretString pwd = SecretStringUtils.FromString(this.ProxyPassword);
					ftpClient.ProxyPassword = pwd;



				}


				// The port must be on the client before the branches, because the default checks
				// below read ftpClient.ProxyPort rather than this.ProxyPort.
				ftpClient.ProxyPort = this.ProxyPort;
				ftpClient.ProxyUser = this.ProxyUser;
				
				if (this.FtpProxyType == FtpProxyType.Http)
				{
					ftpClient.ProxyType = ProxyType.Http;
					// An HTTP proxy with port 0 falls back to 80; a configured port such as 3128
					// is kept.
					ftpClient.ProxyPort = ftpClient.ProxyPort == 0 ? 80 : ftpClient.ProxyPort;
				}
				else if (this.FtpProxyType == FtpProxyType.Socks4)
				{
					ftpClient.ProxyType = ProxyType.Socks4;
					// Every SOCKS variant falls back to 1080 when the port is 0.
					ftpClient.ProxyPort = ftpClient.ProxyPort == 0 ? 1080 : ftpClient.ProxyPort;

				}
				else if (this.FtpProxyType == FtpProxyType.Socks4A)
				{
					ftpClient.ProxyType = ProxyType.Socks4A;
					ftpClient.ProxyPort = ftpClient.ProxyPort == 0 ? 1080 : ftpClient.ProxyPort;
				}
				else if (this.FtpProxyType == FtpProxyType.Socks5)
				{
					ftpClient.ProxyType = ProxyType.Socks5;
					ftpClient.ProxyPort = ftpClient.ProxyPort == 0 ? 1080 : ftpClient.ProxyPort;
				}
				

				
			}

				// With SecurityType None, the SSL, TLS and channel flags are not touched at all;
				// any other value copies all four flags, and only Explicit and Implicit also set
				// ftpClient.Security.
				if (this.SecurityType != FtpSecurityType.None)
				{
					ftpClient.IsSslEnabled = this.SSL;
					ftpClient.IsTlsEnabled = this.TLS;
					ftpClient.IsControlChannelClear = this.ClearCommandChannel;
					ftpClient.IsDataChannelSecure = this.SecureTransfers;

					var securityType = this.SecurityType;
					if (securityType == FtpSecurityType.Explicit)
					{
						ftpClient.Security = FtpClient.SecurityType.Explicit;
					}
					else if (securityType == FtpSecurityType.Implicit)
					{
						ftpClient.Security = FtpClient.SecurityType.Implicit;
					}
				}

				// Returns the same instance passed in, now configured.
				return ftpClient;
		}

		



	}
}
