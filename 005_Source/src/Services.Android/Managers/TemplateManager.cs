/*
 * Keeps connection templates in two places and builds connections from them. Local templates live
 * in the saved options, and shared templates live in an in-memory list kept in step with the data
 * source. Per-type default templates and the personal credential and private-key entries are
 * stored as single-entry .rdm files on disk. The Create methods read those files, or build a blank
 * instance of the right kind when a file is absent. The Edit methods open the connection editor on
 * that instance and write the file back only when the editor reports an edit. Lookups by ID or
 * name feed CreateFromTemplate and SelectTemplate, which copy a template and give the copy new
 * identities.
 */
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TemplateManager
	{
		/// <summary>
		/// Holds the shared templates in memory only. Entries arrive through AddSharedTemplate and
		/// leave through RemoveSharedTemplate, and any storage of them goes through
		/// ConnectionManager or OfflineManager.
		/// </summary>
		static readonly SortableBindingList<Connection> _sharedTemplates = new SortableBindingList<Connection>();

		/// <summary>
		/// Returns true with no data source or outside the enterprise edition. Otherwise SQL
		/// Server, ODBC and MySQL sources, or an advanced source, allow local password templates,
		/// and every other source follows its AllowLocalPasswordTemplates setting.
		/// </summary>
		public static bool IsLocalPasswordTemplateSupported
		{
			get
			{
				if (DataSourceManager.DataSource == null) return true;
				if (!RegistrationManager.IsEnterpriseEdition) return true;
				switch (DataSourceManager.DataSource.DataSourceType)
				{
					case DataSourceType.SQLServer:
					case DataSourceType.ODBC:
					case DataSourceType.MySQL:
					return true;
				}

				if (DataSourceManager.IsAdvancedDataSource) return true;
				return DataSourceManager.DataSourceSettings.AllowLocalPasswordTemplates;
			}
		}


		public static void ResetMyPersonalCredentialTypeTemplate()
		{
			var path = GetMyPersonalCredentialTypeTemplateFilePath();

			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public static void ResetMyPersonalPrivateKeyTemplate()
		{
			var path = GetMyPersonalPrivateKeyTemplateFilePath();

			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}


		/// <summary>
		/// Same gate as IsLocalPasswordTemplateSupported except that it has no advanced-source
		/// shortcut, so non-listed sources depend only on AllowLocalTemplates.
		/// </summary>
		public static bool IsLocalTemplateSupported
		{
			get
			{
				if (DataSourceManager.DataSource == null) return true;
				if (!RegistrationManager.IsEnterpriseEdition) return true;
				switch (DataSourceManager.DataSource.DataSourceType)
				{
					case DataSourceType.SQLServer:
					case DataSourceType.ODBC:
					case DataSourceType.MySQL:
						return true;
				}

				return DataSourceManager.DataSourceSettings.AllowLocalTemplates;
			}
		}

		/// <summary>
		/// Shared templates have no per-database-type exception: once a data source exists in the
		/// enterprise edition, only AllowSharedTemplates decides.
		/// </summary>
		public static bool IsSharedTemplateSupported
		{
			get
			{
				if (DataSourceManager.DataSource == null) return true;

				if (!RegistrationManager.IsEnterpriseEdition) return true;

				return DataSourceManager.DataSourceSettings.AllowSharedTemplates;
			}
		}

		#region Templates

		/// <summary>
		/// Local templates are the Templates list inside the options object, so a change to it is
		/// kept only after OptionManager.SaveOptions runs.
		/// </summary>
		public static SortableBindingList<Connection> LocalTemplates => OptionManager.Options.Templates;

		public static SortableBindingList<Connection> SharedTemplates => _sharedTemplates;

		/// <summary>
		/// Builds a new list on every read, shared entries first and then local ones, and sorts it
		/// by TemplateName ignoring case. Adding to or removing from the returned list leaves both
		/// source lists unchanged.
		/// </summary>
		public static SortableBindingList<Connection> Templates
		{
			get
			{
				var combine = new SortableBindingList<Connection>();
				combine.AddRange(SharedTemplates);
				combine.AddRange(LocalTemplates);

				combine.Sort((x, y) => String.Compare(x.TemplateName.NullToEmpty(), y.TemplateName, StringComparison.OrdinalIgnoreCase));

				return combine;
			}
		}

		/// <summary>
		/// RemoveLocalTemplate runs first so re-adding the same connection does not leave it in the
		/// options list twice. It also saves, and then this method saves again after the add. The
		/// flags are set so that the connection ends up marked local and not shared.
		/// </summary>
		public static void AddLocalTemplate(Connection connection)
		{
			RemoveLocalTemplate(connection);

			if (connection == null) return;

			connection.SharedTemplate = false;

			OptionManager.Options.Templates.Add(connection);

			connection.LocalTemplate = true;

			OptionManager.SaveOptions();
		}

		/// <summary>
		/// Replaces any shared template with the same ID instead of adding a second one. With
		/// addConnection true the connection is also handed to ConnectionManager.AddConnection on
		/// the current data source before it joins the in-memory list.
		/// </summary>
		public static void AddSharedTemplate(Connection connection, bool addConnection = true)
		{
			if (connection == null) return;

			connection.SharedTemplate = true;

			var conn = FindSharedTemplate(connection.ID.ToString());
			if (conn != null) SharedTemplates.Remove(conn);

			if (addConnection)
				ConnectionManager.AddConnection(ConnectionManager.DataSource, connection, true);

			SharedTemplates.Add(connection);

			connection.LocalTemplate = false;
		}

		/// <summary>
		/// Copies chosen values from source onto destination, a connection typically built from a
		/// template. Name, Parent and finally ID are copied whatever the flags say, so destination
		/// takes on source's identity. With either argument null, nothing is changed.
		/// </summary>
		public static void ApplySpecificSettingsToTemplate(Connection destination, Connection source,
			bool applyHost = true, bool applyUsername = true, bool applyDomain = true,
			bool applyPassword = true, bool applyDescription = true, bool applyGroup = true,
			bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false)
		{
			if (destination == null || source == null)
				return;

			destination.Name = source.Name;
			destination.Parent = source.Parent;

			if (applyHost)
			{
				// Web connections keep their address in HostFull and other types keep it in Host,
				// so each side is read from the field that matches its own type.
				var sourceHost = source.ConnectionType == ConnectionType.Web ? source.HostFull : source.Host;
				var host = destination.ConnectionType == ConnectionType.Web ? destination.HostFull : destination.Host;

				// When the destination's host holds a variable, the source host is put into it.
				// For example, a template host of HostVariable followed by ":8080" and a source
				// host of "srv01" gives "srv01:8080". Each replacement starts again from the
				// destination's original host string, so when several variables are present only
				// the last one that matches is kept.
				if (host != null)
				{
					if (host.Contains(VariableManager.HostVariable))
						sourceHost = host.Replace(VariableManager.HostVariable, sourceHost);

					if (host.Contains(VariableManager.HostWithoutDomainVariable))
					{
						var hostNoDomain = VariableManager.GetHostWithoutDomain(sourceHost);
						sourceHost = host.Replace(VariableManager.HostWithoutDomainVariable, hostNoDomain);
					}

					if (host.Contains(VariableManager.RemoteManagementServerHostVariable))
					{
						// The remote-management variable takes the host part of the source's
						// ServerRemoteManagementUrl. If that URL is not absolute, it is replaced
						// with an empty string.
						string hostServer = Uri.TryCreate(source.MetaInformation.ServerRemoteManagementUrl, UriKind.Absolute, out var result) ? result.Host : String.Empty;
						sourceHost = host.Replace(VariableManager.RemoteManagementServerHostVariable, hostServer);
					}
				}

				if (destination.ConnectionType == ConnectionType.Web)
				{
					destination.HostFull = sourceHost;
				}
				else
				{
					destination.Host = sourceHost;
				}
			}



			// When the destination's template says to use its own credentials, none of the
			// username, domain, password, private key or credential-link values are touched.
			if (!destination.Template.UseCredentialsFromTemplate)
			{
				if (applyUsername || applyDomain || applyPassword)
				{
					// These credential references move with any of the three credential flags, so
					// turning on only applyDomain still copies the linked credential IDs.
					destination.CredentialConnectionID = source.CredentialConnectionID;
					destination.PersonalConnectionID = source.PersonalConnectionID;
					destination.CredentialDynamicValue = source.CredentialDynamicValue;
					destination.CredentialPrivateVaultSearchString = source.CredentialPrivateVaultSearchString;
				}

				if (applyUsername)
				{
					destination.HostUserName = source.HostUserName;
				}

				if (applyDomain)
				{
					destination.HostDomain = source.HostDomain;
				}
				if (applyPassword)
				{
					destination.HostPassword = source.HostPassword;
				}

				if (applyPassword)
				{
					// The private key is read from the source's protocol settings and written into
					// the destination's protocol settings, and the two types may differ. If either
					// type is not one of the SSH, PowerShell, FTP/SFTP, PuTTY, SCP or WebDAV
					// cases, the destination's key is left as it was.
					DataPrivateKey privateKey = null;

					switch (source.ConnectionType)
					{
						case ConnectionType.SSHShell:
						case ConnectionType.PowerShell:
						case ConnectionType.SSHShellLegacy:
						privateKey = source.Terminal.ToPrivateKey();
						break;
						case ConnectionType.FileTransferProtocol:
						case ConnectionType.SecureFileTransferProtocol:
						privateKey = source.Ftp.ToPrivateKey();
						break;
						case ConnectionType.Putty:
						privateKey = source.Putty.ToPrivateKey();
						break;
						case ConnectionType.SecureCopyProtocol:
						privateKey = source.Scp.ToPrivateKey();
						break;
						case ConnectionType.WebDav:
						privateKey = source.WebDav.ToPrivateKey();
						break;
					}

					if (privateKey != null)
					{
						switch (destination.ConnectionType)
						{
							case ConnectionType.SSHShell:
							case ConnectionType.PowerShell:
							case ConnectionType.SSHShellLegacy:
							destination.Terminal.SetPrivateKey(privateKey);
							break;
							case ConnectionType.FileTransferProtocol:
							case ConnectionType.SecureFileTransferProtocol:
							destination.Ftp.SetPrivateKey(privateKey);
							break;
							case ConnectionType.Putty:
							destination.Putty.SetPrivateKey(privateKey);
							break;
							case ConnectionType.SecureCopyProtocol:
							destination.Scp.SetPrivateKey(privateKey);
							break;
							case ConnectionType.WebDav:
							destination.WebDav.SetPrivateKey(privateKey);
							break;
						}
					}
				}
			}

			if (applyDescription)
			{
				destination.Description = source.Description;
				destination.DescriptionRtf = source.DescriptionRtf;
				destination.DescriptionUrl = source.DescriptionUrl;
			}

			if (applyGroup)
			{
				destination.Group = source.Group;
			}

			if (applyVPN)
			{
				destination.VPN = source.VPN.Clone();
			}

			// With applyInformation the whole MetaInformation object is cloned over. Without it,
			// only the password history and SafePasswordHistory are carried across, and the rest
			// of the destination's meta information stays.
			if (applyInformation)
			{
				destination.MetaInformation = source.MetaInformation.Clone();
			}
			else
			{
				var l = source.MetaInformation.ClonePasswordHistoryList();
				if (l != null)
				{
					destination.MetaInformation.PasswordHistory = l.ToArray();
				}

				destination.MetaInformation.SafePasswordHistory = source.MetaInformation.SafePasswordHistory;
			}

			if (applyCustomImage)
			{
				destination.Image = source.Image;
				destination.ImageMD5 = source.ImageMD5;

				destination.ImageName = source.ImageName;
			}

			// Done last so that the ID copied here is the one destination finally keeps.
			destination.ID = source.ID;
		}

		#endregion

		#region Create

		public static Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, bool allowNull, string currentGroup, bool reset = false)
		{
			return CreateDefaultTypeTemplate(defaultTemplateTypeId, null, allowNull, currentGroup, reset);
		}

		/// <summary>
		/// With reset set, the loaded or newly built template gets a new ID and an empty
		/// TemplateName, so it can be used as a fresh connection instead of as the stored template.
		/// </summary>
		public static Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, string templateSubModeID, bool allowNull, string currentGroup, bool reset = false)
		{
			var connection = TryCreateDefaultTypeTemplate(defaultTemplateTypeId, templateSubModeID, allowNull, currentGroup);

			if (reset && connection != null)
			{
				Connection.ResetID(connection);
				connection.TemplateName = string.Empty;
			}

			return connection;
		}

		/// <summary>
		/// Each typed overload turns its enum and subtype into a type ID through its own type
		/// manager and always passes reset as true.
		/// </summary>
		public static Connection CreateDefaultTypeTemplate(ConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return CreateDefaultTypeTemplate(ConnectionTypeManager.GetTypeID(connectionType, connectionSubType), allowNull, currentGroup, true);
		}

		public static Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return CreateDefaultTypeTemplate(GroupConnectionTypeManager.GetTypeID(connectionType, connectionSubType), allowNull, currentGroup, true);
		}

		public static Connection CreateDefaultTypeTemplate(DataEntryConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return CreateDefaultTypeTemplate(DataEntryConnectionTypeManager.GetTypeID(connectionType, connectionSubType), allowNull, currentGroup, true);
		}

		public static Connection CreateDefaultTypeTemplate(CredentialResolverConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return CreateDefaultTypeTemplate(CredentialTypeManager.GetTypeID(connectionType, connectionSubType), allowNull, currentGroup, true);
		}

		public static Connection CreateDefaultTypeTemplate(DocumentConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return CreateDefaultTypeTemplate(DocumentTypeManager.GetTypeID(connectionType, connectionSubType), allowNull, currentGroup, true);
		}

		/// <summary>
		/// If the ID matches no template, allowEmpty decides between a blank ConnectionType.None
		/// instance and null. A match is copied and then given new identities, so the stored
		/// template is never returned itself.
		/// </summary>
		public static Connection CreateFromTemplate(string id, bool allowEmpty = true)
		{
			var connection = FindTemplate(id);

			if (connection == null)
			{
				if (allowEmpty) return ConnectionManager.CreateConnectionInstance(ConnectionType.None, true);
				return null;
			}

			var newConnection = connection.Copy();

			InitializeTemplateInstance(newConnection);

			return newConnection;
		}

		/// <summary>
		/// The policy switch returns null even when allowNull is false. With no file, a read-only
		/// credential with the default name is built. With a file, its first entry is used, and the
		/// name and read-only override are set again on every load, so whatever the saved file held
		/// for those is replaced.
		/// </summary>
		public static Connection CreateMyPersonalCredentials(bool allowNull = false)
		{
			if (PolicyManager.Policy.DisableMyPersonalCredentials) return null;

			var path = GetMyPersonalCredentialTypeTemplateFilePath();

			if (!File.Exists(path))
			{
				if (allowNull) return null;

				var conn = ConnectionManager.CreateConnectionInstance(ConnectionType.Credential, false);
				conn.Security.RoleOverride = SecurityRoleOverride.ForceReadOnly;
				conn.Name = BusinessResources.CredentialSourceMode_MyDefault;
				return conn;
			}

			var connections = SerializationManager.LoadObjectFromFile(path, typeof(Connection[])) as Connection[];
			if (connections == null)
				return null;

			// An empty file array gives null here rather than the blank fallback used when the
			// file is missing.
			if (connections.Length == 0) return null;

			connections[0].Name = BusinessResources.CredentialSourceMode_MyDefault;
			connections[0].Security.RoleOverride = SecurityRoleOverride.ForceReadOnly;
			return connections[0];
		}

		/// <summary>
		/// Follows the same rules as CreateMyPersonalCredentials, but uses its own file and makes
		/// the fallback a PrivateKey credential. It is gated by the same
		/// DisableMyPersonalCredentials policy.
		/// </summary>
		public static Connection CreateMyPersonalPrivateKey(bool allowNull = false)
		{
			if (PolicyManager.Policy.DisableMyPersonalCredentials) return null;

			var path = GetMyPersonalPrivateKeyTemplateFilePath();

			if (!File.Exists(path))
			{
				if (allowNull) return null;

				var conn = ConnectionManager.CreateConnectionInstance(ConnectionType.Credential, false);

				conn.Credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;
				conn.Name = BusinessResources.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
				conn.Security.RoleOverride = SecurityRoleOverride.ForceReadOnly;
				return conn;
			}

			var connections = SerializationManager.LoadObjectFromFile(path, typeof(Connection[])) as Connection[];
			if (connections == null)
				return null;

			if (connections.Length == 0) return null;

			connections[0].Name = BusinessResources.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
			connections[0].Security.RoleOverride = SecurityRoleOverride.ForceReadOnly;
			return connections[0];
		}

		#endregion

		#region Edition

		/// <summary>
		/// The editor works on a clone. The file is written only when the editor returns a result
		/// with Edited set, and in that case the method returns true. Cancelling leaves both the
		/// stored file and the returned value untouched.
		/// </summary>
		public static bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId)
		{
			var conn = CreateDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId, false, string.Empty);

			conn = conn.Clone(false, true);

			var param = new Services.ConnectionEditorParameters();

			param.Connection = conn;
			param.IsNew = false;
			param.ConnectionEditMode = ConnectionEditMode.TemplateEdition;
			param.ShowSidebar = true;

			var result = UIService.ShowConnectionEditor(param) as Services.ConnectionEditorResult;

			if (result == null) return false;
			if (!result.Edited) return false;

			SaveDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId, conn);

			return true;
		}

		public static bool EditMyPersonalCredentials()
		{
			// Calls with allowNull false, so when the file is missing a blank credential is
			// returned to edit.
			var conn = CreateMyPersonalCredentials(false);

			// A credential with no type and no username counts as never set up, so the user first
			// picks a credential type. Cancelling that choice returns false before the editor
			// opens.
			if (conn.Credentials.CredentialType == 0)
			{
				if (string.IsNullOrEmpty(conn.Credentials.UserName))
				{
					var typeResult = UIService.SelectCredentialType();

					if (typeResult.Canceled)
						return false;

					conn.Credentials.CredentialType = typeResult.CredentialType;
					conn.Credentials.ConnectionSubType = typeResult.ConnectionSubType;
				}
			}

			var param = new Services.ConnectionEditorParameters();

			param.Connection = conn;
			param.IsNew = false;
			param.ConnectionEditMode = ConnectionEditMode.TemplateEdition;
			param.ShowSidebar = true;
			param.CanChangeType = true;
			param.ShowGeneralTab = false;

			var result = UIService.ShowConnectionEditor(param) as Services.ConnectionEditorResult;

			if (result == null) return false;
			if (!result.Edited) return false;

			SaveMyPersonalCredentialTypeTemplate(conn);

			return true;
		}

		public static bool EditMyPersonalPrivateKey()
		{
			var conn = CreateMyPersonalPrivateKey(false);

			// The type is forced to PrivateKey, and CanChangeType is false, so this entry always
			// stays a private key.
			conn.Credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;

			var param = new Services.ConnectionEditorParameters();

			param.Connection = conn;
			param.IsNew = false;
			param.ConnectionEditMode = ConnectionEditMode.TemplateEdition;
			param.ShowSidebar = true;
			param.ShowGeneralTab = false;
			param.CanChangeType = false;
			param.IsMyDefaultPrivateKeyMode = true;

			var result = UIService.ShowConnectionEditor(param) as Services.ConnectionEditorResult;

			if (result == null) return false;
			if (!result.Edited) return false;

			SaveMyPersonalPrivateKeyTypeTemplate(conn);

			return true;
		}

		#endregion

		#region Find

		/// <summary>
		/// Compares the ID in upper case against the upper-cased argument, so a GUID string matches
		/// whatever its letter case.
		/// </summary>
		public static Connection FindLocalTemplate(string id)
		{
			return LocalTemplates.FirstOrDefault(i => i.ID.ToString().ToUpper() == id.ToUpper());
		}

		public static Connection FindLocalTemplateByName(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;

			// Name matching ignores case by upper-casing both sides. The first match in list order
			// wins when names repeat.
			return LocalTemplates.FirstOrDefault(i => i.TemplateName.ToUpper() == name.ToUpper());
		}

		public static Connection FindSharedTemplate(string id)
		{
			return SharedTemplates.FirstOrDefault(i => i.ID.ToString().ToUpper() == id.ToUpper());
		}

		public static Connection FindSharedTemplateByName(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;

			return SharedTemplates.FirstOrDefault(i => i.TemplateName.ToUpper() == name.ToUpper());
		}

		/// <summary>
		/// Local templates are searched before shared ones, so a local template wins when both hold
		/// the same ID.
		/// </summary>
		public static Connection FindTemplate(string id)
		{
			var conn = FindLocalTemplate(id);

			if (conn == null)
				conn = FindSharedTemplate(id);

			return conn;
		}

		/// <summary>
		/// A name that parses as a GUID is treated as an ID. Otherwise shared templates are
		/// searched before local ones, which is the reverse of the order FindTemplate uses.
		/// </summary>
		public static Connection FindTemplateByName(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;

			if (name.IsGuid())
				return FindTemplate(name);

			var conn = FindSharedTemplateByName(name);
			if (conn == null)
				conn = FindLocalTemplateByName(name);

			return conn;
		}

		#endregion

		/// <summary>
		/// Records the source IDs and resets the connection and child IDs through
		/// SetTemplateSourceID. It then turns a stored security group name into an ID and clears
		/// the name so this lookup does not run again. The final line gives the connection one more
		/// new Guid, which is the ID it keeps.
		/// </summary>
		public static void InitializeTemplateInstance(Connection connection)
		{
			if (connection == null) return;

			SetTemplateSourceID(connection, true);

			if (!string.IsNullOrEmpty(connection.TemplateSecurityGroup))
			{
				connection.SecurityGroup = SecurityManager.GetSecurityGroupIDByName(connection.TemplateSecurityGroup);
				connection.TemplateSecurityGroup = string.Empty;
			}

			connection.SharedTemplate = false;
			connection.ID = Guid.NewGuid();
		}

		public static void RemoveLocalTemplate(Connection connection)
		{
			if (connection == null) return;

			OptionManager.Options.Templates.Remove(connection);

			OptionManager.SaveOptions();
		}

		/// <summary>
		/// The clone is taken before removal and is what DeleteConnection gets in Connections mode.
		/// Offline mode passes the original to OfflineManager. Any other save mode only drops the
		/// template from the in-memory list.
		/// </summary>
		public static void RemoveSharedTemplate(Connection connection)
		{
			if (connection == null) return;

			var template = connection.Clone(true, false);

			SharedTemplates.Remove(connection);

			switch (ConnectionManager.SaveMode)
			{
				case DataSourceSaveMode.Connections:
				ConnectionManager.DeleteConnection(ConnectionManager.DataSource, template);
				break;

				case DataSourceSaveMode.Offline:
				OfflineManager.RemoveConnection(ConnectionManager.DataSource, connection);
				break;
				default:
				return;
			}
		}

		/// <summary>
		/// Passes a null sub mode, so only the base file for the type is deleted and files saved
		/// for sub modes stay on disk.
		/// </summary>
		public static void ResetDefaultTypeTemplate(string defaultTemplateTypeId)
		{
			var path = GetDefaultTypeTemplateFilePath(defaultTemplateTypeId, null);

			if (!File.Exists(path)) return;

			File.Delete(path);
		}

		/// <summary>
		/// Loads the personal credential with the blank fallback and runs a resolver on it against
		/// the personal-credential repository. The caller reads the resolved values from the
		/// returned resolver.
		/// </summary>
		public static CredentialMyPersonalCredentialResolver ResolveMyDefaultCredentials()
		{
			var temp = CreateMyPersonalCredentials();
			var resolver = new CredentialMyPersonalCredentialResolver(temp.Credentials);

			resolver.Execute(temp.Credentials, temp, CredentialRepositoryDestination.MyPersonalCredentials);

			return resolver;
		}

		/// <summary>
		/// Writes a one-entry array, which matches the loaders reading element 0 of the same file.
		/// </summary>
		public static void SaveMyPersonalCredentialTypeTemplate(Connection connection)
		{
			var path = GetMyPersonalCredentialTypeTemplateFilePath();

			var conns = new Connection[] { connection };

			ImportExportManager.ExportToRDMFile(path, conns, true, true, false);
		}

		public static void SaveMyPersonalPrivateKeyTypeTemplate(Connection connection)
		{
			var path = GetMyPersonalPrivateKeyTemplateFilePath();

			var conns = new Connection[] { connection };

			ImportExportManager.ExportToRDMFile(path, conns, true, true, false);
		}

		#region Select

		public static Connection SelectTemplate()
		{
			return SelectTemplate(false, null);
		}

		/// <summary>
		/// Null or empty input opens the dialog with no preset list. IDs that match no template are
		/// skipped, and the rest are sorted by TemplateName ignoring case before they are shown.
		/// </summary>
		public static Connection SelectTemplate(Guid[] templatesID)
		{

			if (templatesID == null || templatesID.Length <= 0) return SelectTemplate(false, null);

			var subTemplates = new SortableBindingList<Connection>();

			for (var i = 0; i < templatesID.Length; i++)
			{
				var id = templatesID[i];

				var conn = FindTemplate(id.ToString());

				if (conn != null)
					subTemplates.Add(conn);
			}

			subTemplates.Sort((x, y) => String.Compare(x.TemplateName.NullToEmpty(), y.TemplateName, StringComparison.OrdinalIgnoreCase));

			return SelectTemplate(false, subTemplates.ToArray());
		}

		/// <summary>
		/// OK returns a copy of the chosen template with its source IDs recorded, and its IDs are
		/// reset unless keepId is set. No returns a blank ConnectionType.None connection. Any other
		/// dialog result gives null.
		/// </summary>
		public static Connection SelectTemplate(bool keepId, Connection[] templates)
		{
			var result = UIService.ShowSelectTemplate(templates, true, false);

			switch (result.Result)
			{
				case System.Windows.Forms.DialogResult.OK:
				var template = FindTemplate(result.TemplateId).Copy();
				SetTemplateSourceID(template, !keepId);
				return template;

				case System.Windows.Forms.DialogResult.No:
				return ConnectionManager.CreateConnectionInstance(ConnectionType.None, true);
			}

			return null;
		}

		/// <summary>
		/// Returns the chosen template IDs only when the dialog ends with OK, and null otherwise.
		/// </summary>
		public static Guid[] SelectTemplatesID()
		{
			var result = UIService.ShowSelectTemplate(null, false, true);

			if (result.Result == System.Windows.Forms.DialogResult.OK)
				return result.TemplateIds;

			return null;
		}

		#endregion

		/// <summary>
		/// Each ID must be copied into TemplateSourceID before ResetID runs, or the recorded source
		/// would be the new ID rather than the template's. The same step is applied to every entry
		/// of Children.
		/// </summary>
		public static void SetTemplateSourceID(Connection connection, bool resetID)
		{
			connection.TemplateSourceID = connection.ID.ToString();

			if (resetID)
				Connection.ResetID(connection);

			var children = connection.Children;

			for (int i = 0; i < children.Length; i++)
			{
				var child = children[i];

				child.TemplateSourceID = child.ID.ToString();

				if (resetID)
					Connection.ResetID(child);
			}
		}

		/// <summary>
		/// Fills Group only when the template has none, so a group stored in the template always
		/// beats currentGroup. A null template or an empty group returns the input unchanged.
		/// </summary>
		static Connection ApplyGroup(Connection template, string group)
		{
			if (template == null) return template;
			if (string.IsNullOrEmpty(group)) return template;

			if (string.IsNullOrEmpty(template.Group))
				template.Group = group;

			return template;
		}

		/// <summary>
		/// A saved file for the type and sub mode wins, and its first entry is returned. Without a
		/// file, and unless allowNull is set, the type ID is looked up in order among connection,
		/// credential, document and group descriptors, and the first exact match decides which kind
		/// of blank instance is built. An ID found in none of them gives a ConnectionType.None
		/// instance.
		/// </summary>
		static Connection TryCreateDefaultTypeTemplate(string defaultTemplateTypeId, string templateSubModeID, bool allowNull, string currentGroup)
		{
			var path = GetDefaultTypeTemplateFilePath(defaultTemplateTypeId, templateSubModeID);

			if (!File.Exists(path))
			{
				if (allowNull) return null;

				var connectionDescriptor = GetConnectionTypeDescriptor(defaultTemplateTypeId);

				if (connectionDescriptor != null)
				{
					var conn = ConnectionManager.CreateConnectionInstance(connectionDescriptor.ConnectionType, false);

					conn.ConnectionSubType = connectionDescriptor.SubType;

					connectionDescriptor.ApplySubTemplate(conn, templateSubModeID);

					return ApplyGroup(conn, currentGroup);
				}

				var credentialTypeDescriptor = GetCredentialTypeDescriptor(defaultTemplateTypeId);

				if (credentialTypeDescriptor != null)
				{
					var conn = ConnectionManager.CreateConnectionInstance(ConnectionType.Credential, false);

					conn.Credentials.CredentialType = credentialTypeDescriptor.ConnectionType;
					conn.Credentials.ConnectionSubType = credentialTypeDescriptor.SubType;

					return ApplyGroup(conn, currentGroup);
				}

				var documentTypeDescriptor = GetDocumentTypeDefinition(defaultTemplateTypeId);

				if (documentTypeDescriptor != null)
				{
					var conn = ConnectionManager.CreateConnectionInstance(ConnectionType.Document, false);

					conn.Document.DocumentType = documentTypeDescriptor.ConnectionType;
					conn.Document.ConnectionSubType = documentTypeDescriptor.SubType;

					return ApplyGroup(conn, currentGroup);
				}

				var groupTypeDescriptor = GetGroupTypeDefinition(defaultTemplateTypeId);

				if (groupTypeDescriptor != null)
				{
					var conn = ConnectionManager.CreateConnectionInstance(ConnectionType.Group, false);

					conn.GroupDetails.GroupType = groupTypeDescriptor.ConnectionType;
					conn.GroupDetails.ConnectionSubType = groupTypeDescriptor.SubType;

					return ApplyGroup(conn, currentGroup);
				}

				var connUnknown = ConnectionManager.CreateConnectionInstance(ConnectionType.None, false);

				return ApplyGroup(connUnknown, currentGroup);
			}

			var connections = SerializationManager.LoadObjectFromFile(path, typeof(Connection[])) as Connection[];

			// An unreadable file or an empty array gives null, even when allowNull is false.
			if (connections == null)
				return null;

			if (connections.Length == 0) return null;

			return ApplyGroup(connections[0], currentGroup);
		}

		/// <summary>
		/// Matches TypeID by exact, case-sensitive string equality and returns the first descriptor
		/// found. The three lookups below follow the same rule for their own descriptor lists.
		/// </summary>
		static ConnectionTypeDescriptor GetConnectionTypeDescriptor(string type)
		{
			var descriptors = ConnectionTypeManager.Descriptors;

			for (int i = 0; i < descriptors.Length; i++)
			{
				var descriptor = descriptors[i];
				if (descriptor.TypeID == type)
					return descriptor;
			}

			return null;
		}

		static CredentialResolverConnectionTypeDescriptor GetCredentialTypeDescriptor(string type)
		{
			var descriptors = CredentialTypeManager.Descriptors;

			for (int i = 0; i < descriptors.Length; i++)
			{
				var descriptor = descriptors[i];
				if (descriptor.TypeID == type)
					return descriptor;
			}

			return null;
		}

		static DocumentTypeDescriptor GetDocumentTypeDefinition(string type)
		{
			var descriptors = DocumentTypeManager.Descriptors;

			for (int i = 0; i < descriptors.Length; i++)
			{
				var descriptor = descriptors[i];
				if (descriptor.TypeID == type)
					return descriptor;
			}

			return null;
		}

		static GroupConnectionTypeDescriptor GetGroupTypeDefinition(string type)
		{
			var descriptors = GroupConnectionTypeManager.Descriptors;

			for (int i = 0; i < descriptors.Length; i++)
			{
				var descriptor = descriptors[i];
				if (descriptor.TypeID == type)
					return descriptor;
			}

			return null;
		}

		/// <summary>
		/// The sub mode is joined with an underscore only when present. For example, type "abc"
		/// with sub mode "def" gives "abc_def.rdm", and with a null sub mode gives "abc.rdm", both
		/// in DefaultTypeTemplateDirectory.
		/// </summary>
		static string GetDefaultTypeTemplateFilePath(string defaultTemplateTypeId, string templateSubModeID)
		{
			if (!string.IsNullOrEmpty(templateSubModeID))
				templateSubModeID = "_" + templateSubModeID;
			return Path.Combine(FileManager.DefaultTypeTemplateDirectory, defaultTemplateTypeId + templateSubModeID + ".rdm");
		}

		static string GetMyPersonalCredentialTypeTemplateFilePath()
		{
			return Path.Combine(FileManager.LocalApplicationDirectory, "My_Default_Credential.rdm");
		}

		static string GetMyPersonalPrivateKeyTemplateFilePath()
		{
			return Path.Combine(FileManager.LocalApplicationDirectory, "Default_Private_Key.rdm");
		}

		/// <summary>
		/// Checks the same path that TryCreateDefaultTypeTemplate loads from, so true means a saved
		/// template will be used instead of a blank instance.
		/// </summary>
		public static bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId)
		{
			return File.Exists(GetDefaultTypeTemplateFilePath(defaultTemplateTypeId, subTemplateId));
		}

		public static bool HasMyPersonalCredentialTypeTemplate()
		{
			return File.Exists(GetMyPersonalCredentialTypeTemplateFilePath());
		}

		public static bool HasMyPersonalPrivateKeyTemplate()
		{
			return File.Exists(GetMyPersonalPrivateKeyTemplateFilePath());
		}

		/// <summary>
		/// Falls back from TemplateName to Name and then to the default-template label. A null
		/// connection gives an empty string.
		/// </summary>
		public static string GetTemplateName(Connection connection)
		{
			if (connection == null) return string.Empty;
			var templateName = connection.TemplateName;
			if (!string.IsNullOrEmpty(templateName)) return templateName;
			if (!string.IsNullOrEmpty(connection.Name)) return connection.Name;
			return UIResources.lblDefaultTemplate;
		}

		/// <summary>
		/// Saves the edited connection as a one-entry .rdm file at the path that the loaders and
		/// HasDefaultTypeTemplate check.
		/// </summary>
		static void SaveDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId, Connection connection)
		{
			var connections = new Connection[] { connection };

			var path = GetDefaultTypeTemplateFilePath(defaultTemplateTypeId, subTemplateId);

			ImportExportManager.ExportToRDMFile(path, connections, true, true, false);
		}

	}
}
