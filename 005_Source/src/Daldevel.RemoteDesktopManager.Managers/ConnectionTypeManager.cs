/*
 * Keeps one process-wide, ordered list of connection type descriptors and routes each
 * per-connection query or edit to the descriptor that matches the connection's type and subtype.
 * The static constructor fills the list with the built-in descriptors and then calls
 * AddOnManager.Load. RegisterAddOn and RegisterType append further descriptors behind the
 * built-ins. Find scans the list in insertion order and returns the first descriptor whose
 * IsOfType accepts the pair, so earlier entries take priority. Group, credential, data entry,
 * contact, document, tool and VPN entries are often handed to their own type managers before or
 * instead of that lookup. When nothing matches, most members return an empty string, zero, false,
 * null or an empty array rather than throwing.
 */
using System;
using System.Collections.Generic;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Every member is static and shares the single descriptor list below, so a registration made
	/// anywhere changes the answers given everywhere afterwards.
	/// </summary>
	public static class ConnectionTypeManager
	{
		/// <summary>
		/// Insertion order matters: Find returns the first descriptor that accepts a type and
		/// subtype pair, so a descriptor added later is consulted only when no earlier one claims
		/// the pair.
		/// </summary>
		private static readonly List<ConnectionTypeDescriptor> descriptors = new List<ConnectionTypeDescriptor>();

		/// <summary>
		/// Returns true for any argument, including null, without consulting a descriptor, unlike
		/// SupportLogOff, which asks the descriptor's SupportLogoff flag.
		/// </summary>
		public static bool CanLogOff(Connection connection)
		{
			return true;
		}

		/// <summary>
		/// Gathers user name, domain and password into one CredentialInfo. A null connection, an
		/// unresolved credential or an unmatched type gives back the freshly constructed
		/// CredentialInfo with whatever defaults its constructor sets.
		/// </summary>
		public static CredentialInfo GetHostCredentialInfo(Connection connection, bool resolving = true)
		{
			var credentialInfo = new CredentialInfo();

			if (connection == null)
			{
				return credentialInfo;
			}

			switch (connection.ConnectionType)
			{
				// These two branches go through this class's single-field getters with their
				// default arguments, and those getters send data entries and groups to their own
				// type managers.
				case ConnectionType.DataEntry:
					{
						credentialInfo.UserName = GetHostUserName(connection);
						credentialInfo.Domain = GetHostDomain(connection);
						credentialInfo.Password = GetHostPassword(connection);
						return credentialInfo;
					}

				case ConnectionType.Group:
					{
						credentialInfo.UserName = GetHostUserName(connection);
						credentialInfo.Domain = GetHostDomain(connection);
						credentialInfo.Password = GetHostPassword(connection);
						return credentialInfo;
					}

				case ConnectionType.Credential:
					{
						// The resolver is left null unless one of the conditions below asks for
						// it, and a null resolver means an empty result.
						CredentialResolver resolver = null;

						// When resolving is true, the credential is always resolved, with the
						// group checked. When resolving is false, only credentials of type None
						// are looked at, and any other credential type falls through with no
						// resolver.
						if (resolving)
						{
							resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
						}
						else if (connection.Credentials.CredentialType == CredentialResolverConnectionType.None)
						{
							// A None credential that prompts for a password has its stored user
							// name, domain and password copied as they are, without calling the
							// resolver.
							if (connection.Credentials.PromptForPassword)
							{
								credentialInfo.UserName = connection.Credentials.UserName;
								credentialInfo.Domain = connection.Credentials.Domain;
								credentialInfo.Password = connection.Credentials.Password;
							}
							else
							{
								resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
							}
						}

						// The prompt-for-password path also reaches here with a null resolver, and
						// it returns the info it has already filled in.
						if (resolver == null)
						{
							return credentialInfo;
						}

						credentialInfo.UserName = resolver.UserName;
						credentialInfo.Domain = resolver.Domain;
						credentialInfo.Password = resolver.Password;
						return credentialInfo;
					}

				default:
					{
						// All other types use the registered descriptor. The password is requested
						// with resolving set to true here.
						var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);
						if (descriptor == null)
						{
							return credentialInfo;
						}

						credentialInfo.UserName = descriptor.GetHostUserName(connection);
						credentialInfo.Domain = descriptor.GetHostDomain(connection);
						credentialInfo.Password = descriptor.GetHostPassword(connection, true);
						return credentialInfo;
					}

			}
		}

		/// <summary>
		/// Each Support query in this group returns false when no descriptor matches and otherwise
		/// returns the descriptor's flag.
		/// </summary>
		public static bool SupportCustomOpen(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);
			return descriptor != null && descriptor.SupportCustomOpen;
		}

		public static bool SupportNetworkScan(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);
			return descriptor != null && descriptor.SupportNetworkScan;
		}

		public static bool SupportParentHypervisorHost(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);
			return descriptor != null && descriptor.SupportParentHypervisorHost;
		}

		/// <summary>
		/// The order of these Add calls is the lookup priority used by Find, because Find returns
		/// the first descriptor that claims a pair.
		/// </summary>
		private static void RegisterDefaultType()
		{
			descriptors.Add(new RDPConnectionTypeDescriptor());
			descriptors.Add(new NativeFtpConnectionTypeDescriptor());
			descriptors.Add(new VNCConnectionTypeDescriptor());
			descriptors.Add(new AppleRemoteDesktopConnectionTypeDescriptor());
			descriptors.Add(new CommandLineConnectionTypeDescriptor());
			descriptors.Add(new WebBrowserConnectionTypeDescriptor());
			descriptors.Add(new TeamViewerConnectionTypeDescriptor());
			descriptors.Add(new LogMeInConnectionTypeDescriptor());
			descriptors.Add(new CitrixWebConnectionTypeDescriptor());
			descriptors.Add(new PuttyConnectionTypeDescriptor());
			descriptors.Add(new FtpConnectionTypeDescriptor());
			descriptors.Add(new CitrixConnectionTypeDescriptor());
			descriptors.Add(new VirtualPCConnectionTypeDescriptor());
			descriptors.Add(new WindowsVirtualPCConnectionTypeDescriptor());
			descriptors.Add(new VMwareConnectionTypeDescriptor());
			descriptors.Add(new HyperVConsoleConnectionTypeDescriptor());
			descriptors.Add(new XenServerConsoleConnectionTypeDescriptor());
			descriptors.Add(new VMwareConsoleConnectionTypeDescriptor());
			descriptors.Add(new HostConnectionTypeDescriptor());
			descriptors.Add(new GatewayConnectionTypeDescriptor());
			descriptors.Add(new XWindowConnectionTypeDescriptor());
			descriptors.Add(new DamewareConnectionTypeDescriptor());
			descriptors.Add(new RadminConnectionTypeDescriptor());
			descriptors.Add(new PCAnywhereConnectionTypeDescriptor());
			descriptors.Add(new RemoteAssistanceConnectionTypeDescriptor());
			descriptors.Add(new VPNConnectionTypeDescriptor());
			descriptors.Add(new VirtualBoxConnectionTypeDescriptor());
			descriptors.Add(new VMRCConnectionTypeDescriptor());
			descriptors.Add(new GroupTypeDescriptor());
			descriptors.Add(new RootTypeDescriptor());
			descriptors.Add(new CredentialTypeDescriptor());
			descriptors.Add(new ConnectionDocumentTypeDescriptor());
			descriptors.Add(new ContactDescriptor());
			descriptors.Add(new DataEntryDescriptor());
			descriptors.Add(new HpRGSConnectionTypeDescriptor());
			descriptors.Add(new DropBoxExplorerConnectionTypeDescriptor());
			descriptors.Add(new S3ConnectionTypeDescriptor());
			descriptors.Add(new DataReportConnectionTypeDescriptor());
			descriptors.Add(new DatabaseConnectionTypeDescriptor());
			descriptors.Add(new InventoryReportConnectionTypeDescriptor());
			descriptors.Add(new PowerShellConnectionTypeDescriptor());
			descriptors.Add(new IntelAMTConnectionTypeDescriptor());
			descriptors.Add(new AzureConnectionTypeDescriptor());
			descriptors.Add(new ScreenConnectConnectionTypeDescriptor());
			descriptors.Add(new AzureTableStorageConnectionTypeDescriptor());
			descriptors.Add(new AwsConsoleConnectionTypeDescriptor());
			descriptors.Add(new OneDriveExplorerConnectionTypeDescriptor());
			descriptors.Add(new SNMPReportConnectionTypeDescriptor());
			descriptors.Add(new SessionToolDescriptor());
			descriptors.Add(new ActiveDirectoryConsoleConnectionTypeDescriptor());
			descriptors.Add(new ConnectionSyncTypeDescriptor());
			descriptors.Add(new PlayListConnectionTypeDescriptor());
			descriptors.Add(new TerminalConsoleConnectionTypeDescriptor());
			descriptors.Add(new SplunkConnectionTypeDescriptor());
			descriptors.Add(new SshTerminalTunnelConnectionTypeDescriptor());
			descriptors.Add(new PortForwardConnectionTypeDescriptor());
			descriptors.Add(new SshTerminalConnectionTypeDescriptor());
			descriptors.Add(new TelnetTerminalConnectionTypeDescriptor());
			descriptors.Add(new ProxyServerConnectionTypeDescriptor());
			descriptors.Add(new IDracConnectionTypeDescriptor());
			descriptors.Add(new ILOConnectionTypeDescriptor());
			descriptors.Add(new WebDavConnectionTypeDescriptor());
			descriptors.Add(new ProxyTunnelConnectionTypeDescriptor());
			descriptors.Add(new SFTPConnectionTypeDescriptor());
			descriptors.Add(new ScpConnectionTypeDescriptor());
			descriptors.Add(new WaykConnectionTypeDescriptor());
			descriptors.Add(new BeyondTrustPasswordSafeTypeDescriptor());
			descriptors.Add(new BeyondTrustPasswordSafeConsoleConnectionTypeDescriptor());
			descriptors.Add(new SpiceworksConnectionTypeDescriptor());
			descriptors.Add(new ChromeRemoteDesktopConnectionTypeDescriptor());
			descriptors.Add(new ControlUpConnectionTypeDescriptor());
			descriptors.Add(new DeskRollConnectionTypeDescriptor());
			descriptors.Add(new GoToAssistConnectionTypeDescriptor());
			descriptors.Add(new PowerShellRemoteConsoleConnectionTypeDescriptor());
			descriptors.Add(new RDCommanderConnectionTypeDescriptor());
			descriptors.Add(new GoogleDriveConnectionTypeDescriptor());
			descriptors.Add(new TeamViewerConsoleConnectionTypeDescriptor());
			descriptors.Add(new NativeTftpConnectionTypeDescriptor());
			descriptors.Add(new RepositoryConnectionTypeDescriptor());
			descriptors.Add(new SmartFolderConnectionTypeDescriptor());
			descriptors.Add(new GoogleCloudConnectionTypeDescriptor());
			descriptors.Add(new BoxNetConnectionTypeDescriptor());
			descriptors.Add(new RDPConfiguredConnectionTypeDescriptor());
			descriptors.Add(new RemoteDesktopConnectionTypeDescriptor());
			descriptors.Add(new TelnetRawConnectionTypeDescriptor());
			descriptors.Add(new ARDConnectionTypeDescriptor());
			descriptors.Add(new SSHConnectionTypeDescriptor());
			descriptors.Add(new MoshConnectionTypeDescriptor());
			descriptors.Add(new SuperPuttyConnectionTypeDescriptor());
			descriptors.Add(new InternetConnectionTypeDescriptor());
			descriptors.Add(new ChromeConnectionTypeDescriptor());
			descriptors.Add(new FirefoxConnectionTypeDescriptor());
			descriptors.Add(new EdgeConnectionTypeDescriptor());
			descriptors.Add(new VMWareHorizonConnectionTypeDescriptor());
			descriptors.Add(new AppliDisConnectionTypeDescriptor());
			descriptors.Add(new AzureBastionConnectionTypeDescriptor());
			descriptors.Add(new CertificateManagerConnectionTypeDescriptor());
			descriptors.Add(new AWSInstanceConnectConnectionTypeDescriptor());
			descriptors.Add(new AWSSessionManagerConnectionTypeDescriptor());
			descriptors.Add(new AWSWorkspacesConnectionTypeDescriptor());
			descriptors.Add(new AWSSystemsManagerConnectionTypeDescriptor());
			descriptors.Add(new AWSSystemsManagerRDPConnectionTypeDescriptor());
			descriptors.Add(new RufusConnectionTypeDescriptor());
			descriptors.Add(new SplashtopConnectionTypeDescriptor());
			descriptors.Add(new ProxmoxConnectionTypeDescriptor());

			// This call comes only after every built-in descriptor has been added, so anything
			// registered while it runs is appended behind them.
			AddOnManager.Load();
		}

		/// <summary>
		/// C# runs the static constructor once, before the first access to any static member. The
		/// registry is therefore already filled when any query runs.
		/// </summary>
		static ConnectionTypeManager()
		{
			RegisterDefaultType();
		}

        /// <summary>
        /// ToArray returns a new array on each read. Changing the array does not touch the
        /// registry, and descriptors registered later do not appear in a snapshot taken earlier.
        /// </summary>
        public static ConnectionTypeDescriptor[] Descriptors
		{
			get { return descriptors.ToArray(); }
		}

        /// <summary>
        /// Runs the matching descriptor's close handling. A result with no connection is ignored.
        /// </summary>
        public static void AfterClose(ConnectionResult connectionResult)
		{
			Connection connection = connectionResult?.Connection;
			if (connection == null)
			{
				return;
			}

			ConnectionType connectionType = connectionResult.Connection.ConnectionType;
			string connectionSubType = connectionResult.Connection.ConnectionSubType;

			// If the result names an original connection that can still be found, that
			// connection's type and subtype choose the descriptor, but the descriptor still
			// receives the whole result. For example, when a result for an X-type connection
			// points to a Y-type original, Y's descriptor handles it. If the ID is not found, the
			// result's own connection decides.
			if (!string.IsNullOrEmpty(connectionResult.OriginalConnectionID))
			{
				Connection connection1 = ConnectionManager.FindConnection(connectionResult.OriginalConnectionID);

				if (connection1 != null)
				{
					connectionType = connection1.ConnectionType;
					connectionSubType = connection1.ConnectionSubType;
				}
			}

			ConnectionTypeDescriptor descriptor = Find(connectionType, connectionSubType);

			if (descriptor == null)
			{
				return;
			}

			descriptor.AfterClose(connectionResult);
		}

		/// <summary>
		/// This does nothing when the connection is null or when no descriptor matches.
		/// </summary>
		public static void AfterConnect(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			if (descriptor == null)
			{
				return;
			}

			descriptor.AfterConnect(connection);
		}

		/// <summary>
		/// Returns false when no descriptor matches. Otherwise the descriptor decides for this
		/// particular connection.
		/// </summary>
		public static bool CanOpen(Connection connection)
		{
			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null && descriptor.CanOpen(connection);
		}

		/// <summary>
		/// When no descriptor matches, or the descriptor does not support overrides, a plain
		/// BaseConnectionOverride is returned instead of null. SupportUserSettings checks the same
		/// flag.
		/// </summary>
		public static BaseConnectionOverride CreateConnectionOverride(ConnectionType connectionType, string connectionSubType)
		{
			ConnectionTypeDescriptor descriptor = Find(connectionType, connectionSubType);

			if (descriptor == null || !descriptor.SupportConnectionOverrides)
			{
				return new BaseConnectionOverride();
			}

			return descriptor.CreateConnectionOverride();
		}

		public static ConnectionTypeDescriptor Find(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			return Find(connection.ConnectionType, connection.ConnectionSubType);
		}

		/// <summary>
		/// A linear scan over the registry in insertion order. The cost grows with the number of
		/// registered descriptors, and the subtype is passed to IsOfType exactly as given,
		/// including null.
		/// </summary>
		public static ConnectionTypeDescriptor Find(ConnectionType connectionType, string connectionSubType)
		{
			foreach (ConnectionTypeDescriptor descriptor in descriptors)
			{
				if (descriptor.IsOfType(connectionType, connectionSubType))
				{
					return descriptor;
				}
			}

			return null;
		}

		/// <summary>
		/// Falls back to ConnectionCategory.Unknow, spelled as the enum declares it, when nothing
		/// matches.
		/// </summary>
		public static ConnectionCategory GetConnectionCategory(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null ? descriptor.ConnectionCategory : ConnectionCategory.Unknow;
		}

		/// <summary>
		/// Decided only from the connection type, with no descriptor lookup. Only Credential and
		/// DataEntry map to a repository root type.
		/// </summary>
		public static ConnectionRootType GetConnectionRootType(Connection connection)
		{
			if (connection == null)
			{
				return ConnectionRootType.None;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Credential:
					return ConnectionRootType.RepositoryCredential;

				case ConnectionType.DataEntry:
					return ConnectionRootType.RepositoryDataEntry;

				default:
					return ConnectionRootType.None;
			}
		}

		/// <summary>
		/// Credentials and groups read their connection string through their own managers. Every
		/// other type asks its descriptor, and the result is null when none matches.
		/// </summary>
		public static DataConnectionString GetConnectionString(Connection connection, bool resolving = true)
		{
			if (connection == null)
			{
				return null;
			}

			switch (connection.ConnectionType)
			{
				// Credential
				case ConnectionType.Credential:
					{
						return CredentialTypeManager.GetConnectionString(connection);
					}

				case ConnectionType.Group:
					{
						return GroupConnectionTypeManager.GetConnectionString(connection);
					}

				default:
					{
						var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

						return descriptor?.GetConnectionString(connection);
					}
			}
		}

		/// <summary>
		/// Empty string when no descriptor matches.
		/// </summary>
		public static string GetDefaultOS(ConnectionType connectionType, string connectionSubType)
		{
			ConnectionTypeDescriptor descriptor = Find(connectionType, connectionSubType);
			return descriptor != null ? descriptor.DefaultOS : string.Empty;
		}

		/// <summary>
		/// Returns 0 both for a null connection and when no descriptor matches.
		/// </summary>
		public static int GetDefaultPort(Connection connection)
		{
			if (connection == null)
			{
				return 0;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetDefaultPort(connection) : 0;

		}

		/// <summary>
		/// Returns the most specific descriptor available. Grouped kinds are looked up in their own
		/// manager using the inner type stored in the connection's details. If that lookup yields
		/// null, or the type has no case here, the method falls back to the main registry.
		/// </summary>
		public static BaseConnectionTypeDescriptor GetDescriptor(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			BaseConnectionTypeDescriptor descriptor = null;

			switch (connection.ConnectionType)
			{
				// Group
				case ConnectionType.Group:
					{
						descriptor = GroupConnectionTypeManager.Find(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
						break;
					}

				// Credential
				case ConnectionType.Credential:
					{
						descriptor = CredentialTypeManager.Find(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
						break;
					}

				// Document
				case ConnectionType.Document:
					{
						descriptor = DocumentTypeManager.Find(connection.Document.DocumentType, connection.Document.ConnectionSubType);

						break;
					}

				case ConnectionType.Tool:
                    {
						descriptor = SessionToolTypeManager.Find(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
						break;
                    }

				case ConnectionType.DataEntry:
					{
						// A data entry without any type infos returns null at once and skips the
						// registry fallback below. Otherwise only the first info entry chooses the
						// descriptor.
						if (connection.DataEntry.ConnectionTypeInfos.Length == 0)
						{
							return null;
						}

						descriptor = DataEntryConnectionTypeManager.Find(connection.DataEntry.ConnectionTypeInfos[0].DataEntryConnectionType, connection.DataEntry.ConnectionTypeInfos[0].SubConnectionType);
						break;
					}
			}

			if (descriptor == null)
			{
				descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);
			}

			return descriptor;
		}

		/// <summary>
		/// Groups and data entries take their host from their own managers. Other types ask the
		/// descriptor, and the result is an empty string when none matches.
		/// </summary>
		public static string GetHost(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			// Group
			if (connection.ConnectionType == ConnectionType.Group)
			{
				return GroupConnectionTypeManager.GetHost(connection);
			}

			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				return DataEntryConnectionTypeManager.GetHost(connection);
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHost(connection) : string.Empty;
		}

		/// <summary>
		/// Groups and data entries are routed to their managers. Credentials follow the same
		/// resolving rules as GetHostUserName.
		/// </summary>
		public static string GetHostDomain(Connection connection, bool resolving = true)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			// Group
			if (connection.ConnectionType == ConnectionType.Group)
			{
				return GroupConnectionTypeManager.GetHostDomain(connection);
			}

			// DataEntry
			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				return DataEntryConnectionTypeManager.GetHostDomain(connection);
			}

			if (connection.ConnectionType == ConnectionType.Credential)
			{
				CredentialResolver resolver = null;

				// When resolving is false and the credential type is not None, the resolver stays
				// null and the method returns null, not an empty string.
				if (resolving)
				{
					resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
				}
				else if (connection.Credentials.CredentialType == CredentialResolverConnectionType.None)
				{
					if (connection.Credentials.PromptForPassword)
					{
						return connection.Credentials.Domain;
					}

					resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
				}

				return resolver?.Domain;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHostDomain(connection) : string.Empty;
		}

		/// <summary>
		/// Groups and data entries return their plain host here, because only descriptor-backed
		/// types have an extended form.
		/// </summary>
		public static string GetHostExtended(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			// Group
			if (connection.ConnectionType == ConnectionType.Group)
			{
				return GroupConnectionTypeManager.GetHost(connection);
			}

			// Dataentry
			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				return DataEntryConnectionTypeManager.GetHost(connection);
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHostExtended(connection) : string.Empty;
		}

		/// <summary>
		/// Groups and data entries answer with their host-with-port value, so for them GetHostFull
		/// and GetHostWithPort give the same result.
		/// </summary>
		public static string GetHostFull(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			// Group
			if (connection.ConnectionType == ConnectionType.Group)
			{
				return GroupConnectionTypeManager.GetHostWithPort(connection);
			}

			// DataEntry
			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				return DataEntryConnectionTypeManager.GetHostWithPort(connection);
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHostFull(connection) : string.Empty;
		}

		/// <summary>
		/// The checks run in a fixed order and the first one that decides wins. A non-empty dynamic
		/// credential value returns false before any prompt flag is looked at. After that, any of
		/// the three prompt flags returns true.
		/// </summary>
		public static bool GetHostHasPromptForCredentials(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(connection.CredentialDynamicValue))
			{
				return false;
			}

			if (connection.PromptCredentials)
			{
				return true;
			}

			if (connection.Credentials.PromptForCredential)
			{
				return true;
			}

			if (connection.Credentials.PromptForPassword)
			{
				return true;
			}

			if (connection.CredentialConnectionID == Guid.Empty.ToString())
			{
				return true;
			}

			// A credential entry asks its own resolver whether it prompts. If no resolver exists
			// for its credentials, the answer is false.
			if (connection.ConnectionType == ConnectionType.Credential)
			{
				var credential = CredentialTypeManager.GetResolver(connection.Credentials);

				if (credential == null)
				{
					return false;
				}

				return credential.HasPromptForCredentials(connection);
			}

			// Data entries keep their credential reference inside DataEntry. Every other type uses
			// the reference on the connection itself.
			bool isDataEntry = connection.ConnectionType == ConnectionType.DataEntry;

			string credentialConnectionId = isDataEntry ? connection.DataEntry.CredentialConnectionID : connection.CredentialConnectionID;

			// A static credential ID is matched to a resolver class built around this connection's
			// Credentials. An ID that is accepted as static but matches none of the cases leaves
			// inner null, and the method returns false.
			if (Connection.IsStaticCredentialID(credentialConnectionId))
			{
				CredentialResolver inner = null;

				switch (credentialConnectionId)
				{
					case "4FB568BF-DBFC-46F7-8F80-C40863C64E1B":
						inner = CredentialTypeManager.GetResolver(connection.Credentials);
						break;

					case "919A47B8-B32F-4820-A1E4-7C929FDCEBA7":
						inner = new CredentialMyPersonalCredentialResolver(connection.Credentials);
						break;

					case "742E9F7F-5205-4C26-8EC3-456FADF4E20D":
						inner = new CredentialPersonalCredentialResolver(connection.Credentials);
						break;

					case "17FC91DE-AD71-4CBD-8AC3-7FCF9C1C1EED":
						inner = new CredentialNoneResolver(connection.Credentials);
						break;

					case "INHERITED_CREDENTIAL_ID":
						inner = new CredentialInheritedResolver(connection.Credentials);
						break;

					case "0C6F011E-35AE-4500-A943-6FFD58111C08":
						inner = new CredentialParentResolver(connection.Credentials);
						break;

					// This case never prompts for data entries. For other connections it first
					// locates the referenced connection by name, then checks whether that lookup
					// produced a usable ID.
					case "5C2F5A99-984B-40A0-A885-A1F44B6968E9":
						{
							if (isDataEntry)
							{
								return false;
							}

							if (connection.CredentialConnectionID == "5C2F5A99-984B-40A0-A885-A1F44B6968E9")
							{
								// Variables in the search string are replaced first. The ID that
								// is found is written back to PersonalConnectionID, so this query
								// also changes the connection passed in.
								string searchString = VariableManager.ReplaceVariables(connection.CredentialPrivateVaultSearchString, connection, false, true);
								connection.PersonalConnectionID = PrivateConnectionManager.FindConnectionIDByName(searchString, true);
							}

							// Either of these two ID values ends the check with true before any
							// resolver is built.
							if (connection.PersonalConnectionID == Guid.Empty.ToString())
							{
								return true;
							}

							if (string.IsNullOrEmpty(connection.PersonalConnectionID))
							{
								return true;
							}

							inner = new CredentialPersonalCredentialResolver(connection.Credentials);

							break;
						}
				}

				return inner?.HasPromptForCredentials(connection) ?? false;
			}

			// Any other ID is a reference to another stored connection. The answer is whatever
			// that connection's own check returns. For example, if A refers to B and B has
			// PromptCredentials set, A returns true. An ID that cannot be found gives false.
			Connection connection1 = ConnectionManager.FindConnection(credentialConnectionId);
			if (connection1 == null)
			{
				return false;
			}

			return GetHostHasPromptForCredentials(connection1);
		}

		/// <summary>
		/// Contacts always return an empty password. Groups and data entries are routed to their
		/// managers, and descriptor-backed types receive the resolving flag unchanged.
		/// </summary>
		public static string GetHostPassword(Connection connection, bool resolving = true)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			switch (connection.ConnectionType)
			{
				// Contact
				case ConnectionType.Contact:
					{
						return string.Empty;
					}

				// Group
				case ConnectionType.Group:
					{
						return GroupConnectionTypeManager.GetHostPassword(connection);
					}

				// DataEntry
				case ConnectionType.DataEntry:
					{
						return DataEntryConnectionTypeManager.GetHostPassword(connection);
					}

				case ConnectionType.Credential:
					{
						CredentialResolver resolver = null;

						if (resolving)
						{
							resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
						}
						else if (connection.Credentials.CredentialType == CredentialResolverConnectionType.None && !connection.Credentials.PromptForPassword)
						{
							resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
						}

						return resolver?.Password;
					}

				// Other drivers
				default:
					{
						ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

						return descriptor != null ? descriptor.GetHostPassword(connection, resolving) : string.Empty;
					}
			}
		}

		/// <summary>
		/// Returns 0 for a null connection but -1 when no descriptor matches. Only data entries are
		/// routed to a separate manager; groups go through the registry.
		/// </summary>
		public static int GetHostPort(Connection connection)
		{
			if (connection == null)
			{
				return 0;
			}

			// DataEntry
			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				return DataEntryConnectionTypeManager.GetHostPort(connection);
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHostPort(connection) : -1;
		}

		/// <summary>
		/// Empty string for a null connection or when no descriptor matches. The same applies to
		/// GetHostUrlMain below.
		/// </summary>
		public static string GetHostUrl(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHostUrl(connection) : string.Empty;
		}

		public static string GetHostUrlMain(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}
			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHostUrlMain(connection) : string.Empty;
		}

		/// <summary>
		/// Credentials resolved with resolving false return the stored user name only for a None
		/// credential that prompts for a password. Any other non-None credential type returns null.
		/// </summary>
		public static string GetHostUserName(Connection connection, bool resolving = true)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			switch (connection.ConnectionType)
			{
				// DataEntry
				case ConnectionType.DataEntry:
					{
						return DataEntryConnectionTypeManager.GetHostUserName(connection);
					}

				// Group
				case ConnectionType.Group:
					{
						return GroupConnectionTypeManager.GetHostUserName(connection);
					}

				case ConnectionType.Credential:
					{
						CredentialResolver resolver = null;

						if (resolving)
						{
							resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
						}
						else if (connection.Credentials.CredentialType == CredentialResolverConnectionType.None)
						{
							if (connection.Credentials.PromptForPassword)
							{
								return connection.Credentials.UserName;
							}

							resolver = CredentialTypeManager.ResolveCredentials(connection, null, CredentialRepositoryDestination.None, CredentialResolveMode.CheckGroup);
						}

						return resolver?.UserName;
					}

				default:
					{
						ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

						return descriptor != null ? descriptor.GetHostUserName(connection) : string.Empty;
					}
			}
		}

		/// <summary>
		/// Groups and data entries use their own with-port formatting. Other types ask the
		/// descriptor.
		/// </summary>
		public static string GetHostWithPort(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			// Group
			if (connection.ConnectionType == ConnectionType.Group)
			{
				return GroupConnectionTypeManager.GetHostWithPort(connection);
			}

			// Dataentry
			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				return DataEntryConnectionTypeManager.GetHostWithPort(connection);
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetHostWithPort(connection) : string.Empty;
		}

		/// <summary>
		/// Returns null for a null connection. When a descriptor exists, it reports what it is
		/// missing.
		/// </summary>
		public static string[] GetMissingAddOnID(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			ConnectionTypeDescriptor descriptor = Find(connection);

			if (descriptor != null)
			{
				return descriptor.GetMissingAddOnID(connection);
			}

			// With no descriptor, a subtype that StringUtils.IsGuid accepts is reported as the
			// single missing add-on ID. Any other subtype gives an empty array.
			return StringUtils.IsGuid(connection.ConnectionSubType) ? new[] { connection.ConnectionSubType } : new string[0];
		}

		/// <summary>
		/// Returns a new empty array when nothing matches, so callers can enumerate without a null
		/// check. GetSessionActions does the same.
		/// </summary>
		public static IOpenedProcessAction[] GetOpenedProcessActions(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null ? descriptor.OpenedProcessActions : new IOpenedProcessAction[0];
		}

		/// <summary>
		/// The descriptor's parameter text is trimmed. A null or empty value is returned as it is,
		/// and for example "  -x  " becomes "-x".
		/// </summary>
		public static string GetParameterValue(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			var typeManager = Find(connection.ConnectionType, connection.ConnectionSubType);

			if (typeManager == null)
			{
				return string.Empty;
			}

			string str = typeManager.GetParameter(connection);

			if (!string.IsNullOrEmpty(str))
			{
				str = str.Trim();
			}

			return str;
		}

		/// <summary>
		/// Credentials read their key through CredentialTypeManager. Other types ask the
		/// descriptor, and the result is null if none matches.
		/// </summary>
		public static DataPrivateKey GetPrivateKey(Connection connection, bool resolving = true)
		{
			if (connection == null)
			{
				return null;
			}

			if (connection.ConnectionType == ConnectionType.Credential)
			{
				return CredentialTypeManager.GetPrivateKey(connection);
			}

			var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor?.GetPrivateKey(connection);
		}

		public static ISessionAction[] GetSessionActions(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null ? descriptor.SessionActions : new ISessionAction[0];
		}

		/// <summary>
		/// Returns the id of the descriptor.
		/// </summary>
		/// <param name="connection"></param>
		/// <returns></returns>
		public static string GetTypeID(Connection connection)
		{
			// Returns null for a null connection instead of an ID.
			return connection == null ? null : GetTypeID(connection.ConnectionType, connection.ConnectionSubType);

		}

		/// <summary>
		/// Returns the id of the descriptor.
		/// </summary>
		/// <param name="connectionType"></param>
		/// <param name="connectionSubType"></param>
		/// <returns></returns>
		public static string GetTypeID(ConnectionType connectionType, string connectionSubType)
		{
			// Appends the subtype to the enum name with no separator. For example, Group with
			// subtype "X" gives "GroupX", while a null or empty subtype gives just "Group".
			return string.IsNullOrEmpty(connectionSubType) ? connectionType.ToString() : (connectionType.ToString() + connectionSubType);
		}

		/// <summary>
		/// Goes through GetDescriptor rather than Find, so grouped kinds take their names from
		/// their specialised managers. An empty string comes back when nothing is found.
		/// </summary>
		public static string GetTypeName(Connection connection)
		{
			BaseConnectionTypeDescriptor descriptor = GetDescriptor(connection);

			return descriptor != null ? descriptor.TypeName(connection) : string.Empty;
		}


		public static string GetUrl(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			// A data entry's URL is read directly from its DataEntry details, with no descriptor
			// involved.
			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				return connection.DataEntry.Url;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null ? descriptor.GetUrl(connection) : string.Empty;
		}

		public static bool IsMissing(Connection connection)
		{
			// True when GetMissingAddOnID produced at least one ID, according to the IsNullOrEmpty
			// extension.
			return GetMissingAddOnID(connection).IsNullOrEmpty() == false;
		}

		/// <summary>
		/// Each built-in kind with its own manager is checked against the matching details object.
		/// Everything else needs a registered descriptor that SupportService accepts.
		/// </summary>
		public static bool IsSupported(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			switch (connection.ConnectionType)
			{
				// DataEntry
				case ConnectionType.DataEntry:
					{
						return DataEntryConnectionTypeManager.IsSupported(connection.DataEntry);
					}

				case ConnectionType.Credential:
					{
						return CredentialTypeManager.IsSupported(connection.Credentials);
					}

				case ConnectionType.Contact:
					{
						return ContactTypeManager.IsSupported(connection.MetaInformation);
					}

				case ConnectionType.Group:
					{
						return GroupConnectionTypeManager.IsSupported(connection.GroupDetails);
					}

				case ConnectionType.Tool:
					{
						return SessionToolTypeManager.IsSupported(connection.Tools);
					}

				case ConnectionType.Document:
					{
						return DocumentTypeManager.IsSupported(connection.Document);
					}

				case ConnectionType.VPN:
					{
						return VPNManager.IsSupported(connection.VPN);
					}

				default:
					{
						// try addon
						ConnectionTypeDescriptor descriptor = Find(connection);

						return (descriptor != null) ? SupportService.IsSupported(descriptor) : false;
					}
			}
		}

		/// <summary>
		/// Same check as the default branch above, but keyed on a bare type and subtype pair.
		/// </summary>
		public static bool IsSupported(ConnectionType type, string subType)
		{
			ConnectionTypeDescriptor descriptor = Find(type, subType);

			if (descriptor == null)
			{
				return false;
			}

			return SupportService.IsSupported(descriptor);
		}

		/// <summary>
		/// A null connection returns false, but an unmatched type returns true, so preparation only
		/// fails when a descriptor actually rejects the connection.
		/// </summary>
		public static bool PrepareCustomOpen(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor == null || descriptor.PrepareCustomOpen(connection);
		}

		/// <summary>
		/// Add-ons that are null or whose AddOnID equals Guid.Empty are skipped. Others are wrapped
		/// and appended, so they are matched only after every earlier descriptor.
		/// </summary>
		public static void RegisterAddOn(ISessionAddOn sessionAddOn, bool isAddOn)
		{
			if (sessionAddOn != null && sessionAddOn.AddOnID != Guid.Empty)
			{
				var item = new AddOnConnectionTypeDescriptor(sessionAddOn)
				{
					IsAddOn = isAddOn
				};

				descriptors.Add(item);
			}
		}

		/// <summary>
		/// Appends the descriptor with no duplicate or null check. Because Find stops at the first
		/// match, an entry that duplicates an earlier one is never reached.
		/// </summary>
		public static void RegisterType(ConnectionTypeDescriptor descriptor)
		{
			descriptors.Add(descriptor);
		}

		/// <summary>
		/// Credentials and groups are routed to their managers. Any other type with no matching
		/// descriptor ignores the value.
		/// </summary>
		public static void SetConnectionString(Connection connection, DataConnectionString connectionString)
		{
			if (connection == null)
			{
				return;
			}

			switch (connection.ConnectionType)
			{
				// Credential
				case ConnectionType.Credential:
					{
						CredentialTypeManager.SetConnectionString(connection, connectionString);
						return;
					}

				case ConnectionType.Group:
					{
						GroupConnectionTypeManager.SetConnectionString(connection, connectionString);
						return;
					}

				default:
					{
						ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

						descriptor?.SetConnectionString(connection, connectionString);
						break;
					}
			}
		}

		/// <summary>
		/// Groups are routed to their manager. Unmatched types ignore the host.
		/// </summary>
		public static void SetHost(Connection connection, string host)
		{
			if (connection.ConnectionType == ConnectionType.Group)
			{
				GroupConnectionTypeManager.SetHost(connection, host);
				return;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			descriptor?.SetHost(connection, host);
		}

		public static void SetHostDomain(Connection connection, string domain)
		{
			if (connection.ConnectionType == ConnectionType.Group)
			{
				GroupConnectionTypeManager.SetHostDomain(connection, domain);
				return;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			descriptor?.SetHostDomain(connection, domain);
		}

		/// <summary>
		/// For groups, the full host is stored through SetHostWithPort, which mirrors GetHostFull
		/// reading the with-port value.
		/// </summary>
		public static void SetHostFull(Connection connection, string host)
		{
			if (connection.ConnectionType == ConnectionType.Group)
			{
				GroupConnectionTypeManager.SetHostWithPort(connection, host);
				return;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			descriptor?.SetHostFull(connection, host);
		}

		/// <summary>
		/// Converts the secure string with FromSecureString and then uses the plain string overload
		/// below.
		/// </summary>
		public static bool SetHostPassword(Connection connection, System.Security.SecureString password)
		{
			return SetHostPassword(connection, password.FromSecureString());
		}

		/// <summary>
		/// Returns false when no descriptor matches. Otherwise it returns the group manager's or
		/// the descriptor's own result.
		/// </summary>
		public static bool SetHostPassword(Connection connection, string password)
		{
			if (connection.ConnectionType == ConnectionType.Group)
			{
				return GroupConnectionTypeManager.SetHostPassword(connection, password);
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null && descriptor.SetHostPassword(connection, password);
		}

		/// <summary>
		/// Port and URL setters have no group routing and always go through the registry lookup.
		/// </summary>
		public static void SetHostPort(Connection connection, int port)
		{
			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);
			descriptor?.SetHostPort(connection, port);
		}

		public static void SetHostUrl(Connection connection, string url)
		{
			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);
			descriptor?.SetHostUrl(connection, url);
		}

		public static void SetHostUserName(Connection connection, string userName)
		{
			if (connection.ConnectionType == ConnectionType.Group)
			{
				GroupConnectionTypeManager.SetHostUserName(connection, userName);
				return;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			descriptor?.SetHostUserName(connection, userName);
		}

		public static void SetHostWithPort(Connection connection, string host)
		{
			if (connection.ConnectionType == ConnectionType.Group)
			{
				GroupConnectionTypeManager.SetHostWithPort(connection, host);
				return;
			}

			ConnectionTypeDescriptor descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			descriptor?.SetHostWithPort(connection, host);
		}

		/// <summary>
		/// Credentials store the key through CredentialTypeManager. Other types pass it to the
		/// descriptor.
		/// </summary>
		public static void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
		{
			if (connection == null)
			{
				return;
			}

			if (connection.ConnectionType == ConnectionType.Credential)
			{
				CredentialTypeManager.SetPrivateKey(connection, privateKey);
				return;
			}

			var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			descriptor?.SetPrivateKey(connection, privateKey);
		}

		public static bool SupportAfterDisconnectEvent(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportAfterDisconnectEvent;
		}

		public static bool SupportBatchEdit(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportBatchEdit;
		}

		/// <summary>
		/// Groups qualify only as DataSourceStoredCredential groups, and credentials only when
		/// their type is ConnectionString. Every other type uses the descriptor's flag.
		/// </summary>
		public static bool SupportConnectionString(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (connection.ConnectionType == ConnectionType.Group)
			{
				return (connection.GroupDetails.GroupType == GroupConnectionType.DataSourceStoredCredential);
			}

			if (connection.ConnectionType == ConnectionType.Credential)
			{
				return connection.Credentials.CredentialType == CredentialResolverConnectionType.ConnectionString;
			}

			var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null && descriptor.SupportConnectionString;
		}

		public static bool SupportConsole(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportConsole;
		}

		public static bool SupportCredentialRepository(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportCredentialRepository;
		}

		public static bool SupportCredentials(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportCredentials;
		}

		public static bool SupportDualMonitor(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportDualMonitor;
		}

		/// <summary>
		/// Documents ask DocumentTypeManager. Every other type takes the submode-aware overload
		/// with the connection's SubMode.
		/// </summary>
		public static bool SupportEmbedded(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (connection.ConnectionType == ConnectionType.Document)
			{
				return DocumentTypeManager.SupportEmbedded(connection);
			}

			return SupportEmbedded(connection.ConnectionType, connection.ConnectionSubType, connection.SubMode);
		}

		public static bool SupportEmbedded(ConnectionType connectionType, string connectionSubType, int subMode)
		{
			var descriptor = Find(connectionType, connectionSubType);

			// A positive submode is checked on its own. For example, subMode 2 asks
			// SupportEmbeddedInSubMode(2), while 0 or a negative value uses the general
			// SupportEmbedded flag.
			if (subMode > 0)
			{
				return descriptor != null && descriptor.SupportEmbeddedInSubMode(subMode);
			}

			return descriptor != null && descriptor.SupportEmbedded;
		}

		public static bool SupportExternal(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (connection.ConnectionType == ConnectionType.Document)
			{
				return DocumentTypeManager.SupportExternal(connection);
			}

			return SupportExternal(connection.ConnectionType, connection.ConnectionSubType, connection.SubMode);
		}

		public static bool SupportExternal(ConnectionType connectionType, string connectionSubType, int subMode)
		{
			var descriptor = Find(connectionType, connectionSubType);

			// Same split as for embedded: a positive submode uses the per-submode check, anything
			// else uses the general flag.
			if (subMode > 0)
			{
				return descriptor != null && descriptor.SupportExternalInSubMode(subMode);
			}

			return descriptor != null && descriptor.SupportExternal;
		}

		public static bool SupportFullScreen(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportFullscreen;
		}

		/// <summary>
		/// Unlike most flags, this one is decided by the descriptor for the specific connection.
		/// </summary>
		public static bool SupportLinkableVPN(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			var descriptor = Find(connection.ConnectionType, connection.ConnectionSubType);

			return descriptor != null && descriptor.SupportLinkableVPN(connection);
		}

		/// <summary>
		/// Returns Unknown when no descriptor matches or when the descriptor cannot run embedded,
		/// even if it declares a close mode.
		/// </summary>
		public static ConnectionLogCloseMode SupportLogCloseEmbedded(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			if (descriptor == null)
			{
				return ConnectionLogCloseMode.Unknown;
			}

			if (!descriptor.SupportEmbedded)
			{
				return ConnectionLogCloseMode.Unknown;
			}

			return descriptor.SupportLogCloseEmbedded;
		}

		/// <summary>
		/// Returns Unknown unless the descriptor exists and supports external mode.
		/// </summary>
		public static ConnectionLogCloseMode SupportLogCloseExternal(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			if (descriptor == null)
			{
				return ConnectionLogCloseMode.Unknown;
			}

			if (!descriptor.SupportExternal)
			{
				return ConnectionLogCloseMode.Unknown;
			}

			return descriptor.SupportLogCloseExternal;
		}

		public static bool SupportLogOff(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportLogoff;
		}

		public static bool SupportNoConsole(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportNoConsole;
		}

		public static bool SupportNoCredentialLogon(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportNoCredentialLogon;
		}

		/// <summary>
		/// Every connection must qualify. A null array gives false, while an empty array gives true
		/// because the loop never runs.
		/// </summary>
		public static bool SupportNoCredentialLogon(Connection[] connections)
		{
			if (connections == null)
			{
				return false;
			}

			foreach (Connection connection in connections)
			{
				if (!SupportNoCredentialLogon(connection.ConnectionType, connection.ConnectionSubType))
				{
					return false;
				}
			}

			return true;
		}

		public static bool SupportOpen(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportOpen;
		}

		public static bool SupportPing(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportPing;
		}

		public static bool SupportPreConnect(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportPreConnect;
		}

		public static bool SupportReconnectEmbedded(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportReconnectEmbedded;
		}

		public static bool SupportSessionRecording(ConnectionType connectionType, string connectionSubType)
		{
			var descriptor = Find(connectionType, connectionSubType);

			return descriptor != null && descriptor.SupportSessionRecording;
		}

		/// <summary>
		/// Data entries and groups always accept user settings. Other types rely on
		/// SupportConnectionOverrides, the flag CreateConnectionOverride checks.
		/// </summary>
		public static bool SupportUserSettings(ConnectionType connectionType, string connectionSubType)
		{
			switch (connectionType)
			{
				case ConnectionType.DataEntry:
				case ConnectionType.Group:
					{
						return true;
					}

				default:
					{
						var descriptor = Find(connectionType, connectionSubType);

						return descriptor != null && descriptor.SupportConnectionOverrides;
					}
			}
		}
	}
}
