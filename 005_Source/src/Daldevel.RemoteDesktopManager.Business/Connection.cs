using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The central entry of a data source: a session, group, credential, document, data entry, ...
    /// The type specific settings live in the sub-objects (RDP, VPN, Credentials, ...).
    /// The instance is stored with the XmlSerializer; runtime only state is marked [XmlIgnore].
    /// </summary>
    public class Connection : IDisposable
    {
        private const char GroupSeparator = ';';

        // The credential mode that resolves the credentials through PersonalConnectionID.
        private const string PersonalCredentialID = "742E9F7F-5205-4C26-8EC3-456FADF4E20D";

        private static readonly string[] StaticCredentialIDs =
        {
            "4FB568BF-DBFC-46F7-8F80-C40863C64E1B",
            "919A47B8-B32F-4820-A1E4-7C929FDCEBA7",
            PersonalCredentialID,
            "17FC91DE-AD71-4CBD-8AC3-7FCF9C1C1EED",
            "INHERITED_CREDENTIAL_ID",
            "0C6F011E-35AE-4500-A943-6FFD58111C08",
            "5C2F5A99-984B-40A0-A885-A1F44B6968E9"
        };

        private static XmlSerializer serializer;

        private Connection[] children = new Connection[0];

        public Connection()
        {
            ID = Guid.NewGuid();
            InitializeSubObjects();
        }

        #region Static

        public static ConnectionConstructorType ConnectionConstructorType { get; set; }

        public static bool IsLoading { get; set; }

        public static Connection CreateRoot()
        {
            return new Connection { ConnectionType = ConnectionType.RootConnection };
        }

        public static void ResetID(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            connection.ID = Guid.NewGuid();
        }

        /// <summary>
        /// Returns whether the credential ID is one of the fixed IDs that stand for a credential mode
        /// (embedded, my personal credentials, none, inherited, parent, private vault search...) rather than for an entry.
        /// </summary>
        public static bool IsStaticCredentialID(string credentialConnectionID)
        {
            return credentialConnectionID != null && Array.IndexOf(StaticCredentialIDs, credentialConnectionID) >= 0;
        }

        #endregion

        #region Identity

        public Guid ID { get; set; }

        [XmlIgnore]
        public Guid Id
        {
            get { return ID; }
        }

        public ConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; }

        [XmlIgnore]
        public string ConnectionTypeName
        {
            get { return string.IsNullOrEmpty(ConnectionSubType) ? ConnectionType.ToString() : ConnectionSubType; }
        }

        public string Name { get; set; }

        [XmlIgnore]
        public string NameFormatted
        {
            get { return string.IsNullOrEmpty(Name) ? string.Empty : Name.Trim(); }
        }

        [XmlIgnore]
        public string NameExpanded
        {
            get { return string.IsNullOrEmpty(GroupMain) ? Name : GroupMain + @"\" + Name; }
        }

        public string TemplateName { get; set; }

        public string TemplateSourceID { get; set; }

        public string TemplateSecurityGroup { get; set; }

        public int SubMode { get; set; }

        public int SortPriority { get; set; }

        public string RepositoryID { get; set; }

        public string SecurityGroup { get; set; }

        [XmlIgnore]
        public bool SecurityGroupInherited
        {
            get { return string.IsNullOrEmpty(SecurityGroup) || Guid.Empty.ToString() == SecurityGroup; }
        }

        public string CreatedBy { get; set; }

        public DateTime? CreationDateTime { get; set; }

        [XmlIgnore]
        public DateTime? CreationDate
        {
            get { return CreationDateTime; }
        }

        public string CreationSource { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdateDateTime { get; set; }

        [XmlIgnore]
        public DateTime? UpdateDate
        {
            get { return UpdateDateTime; }
        }

        public string Status { get; set; }

        public string StatusMessage { get; set; }

        public string StatusLockedBy { get; set; }

        #endregion

        #region Group

        /// <summary>
        /// The folder(s) of the entry; an entry shown in several folders lists them separated by ';'.
        /// </summary>
        public string Group { get; set; }

        [XmlIgnore]
        public string[] Groups
        {
            get
            {
                if (string.IsNullOrEmpty(Group))
                {
                    return new string[0];
                }

                return Group.Split(GroupSeparator).Select(group => group.Trim()).Where(group => group.Length > 0).ToArray();
            }
        }

        /// <summary>
        /// The first folder of the entry; setting it replaces the first folder.
        /// </summary>
        [XmlIgnore]
        public string GroupMain
        {
            get
            {
                var groups = Groups;
                return groups.Length == 0 ? string.Empty : groups[0];
            }
            set
            {
                var groups = Groups.ToList();
                if (groups.Count == 0)
                {
                    groups.Add(value ?? string.Empty);
                }
                else
                {
                    groups[0] = value ?? string.Empty;
                }

                Group = string.Join(GroupSeparator.ToString(), groups.Where(group => group.Length > 0));
            }
        }

        [XmlIgnore]
        public string Path
        {
            get { return string.IsNullOrEmpty(GroupMain) ? null : GroupMain + @"\"; }
        }

        public string GroupTab { get; set; }

        #endregion

        #region Description and image

        public string Description { get; set; }

        public string DescriptionRtf { get; set; }

        public string DescriptionUrl { get; set; }

        public DescriptionMode DescriptionMode { get; set; }

        [XmlIgnore]
        public string DescriptionUrlFormatted
        {
            get
            {
                if (string.IsNullOrEmpty(DescriptionUrl))
                {
                    return string.Empty;
                }

                return DescriptionUrl.Contains("://") ? DescriptionUrl : "http://" + DescriptionUrl;
            }
        }

        public byte[] Image { get; set; }

        public string ImageMD5 { get; set; }

        public string ImageName { get; set; }

        [XmlIgnore]
        public bool HasImage
        {
            get { return Image != null && Image.Length > 0; }
        }

        /// <summary>
        /// The entry's own image, as the host decodes it; null when the entry has none.
        /// </summary>
        [XmlIgnore]
        public Daldevel.Drawing.Image LargeImage
        {
            get { return HasImage ? Kernel.BitmapWrapperFactory.Create(new MemoryStream(Image)) as Daldevel.Drawing.Image : null; }
        }

        [XmlIgnore]
        public string SvgName
        {
            get { return string.IsNullOrEmpty(ImageName) ? ConnectionTypeName : ImageName; }
        }

        #endregion

        #region Host and credentials

        public string Host { get; set; }

        public int HostPort { get; set; }

        [XmlIgnore]
        public string HostFull
        {
            get { return IsWebApplication ? WebBrowserUrl : Host; }
            set
            {
                if (IsWebApplication)
                {
                    WebBrowserUrl = value;
                }
                else
                {
                    Host = value;
                }
            }
        }

        /// <summary>
        /// The host with its variables resolved.
        /// </summary>
        [XmlIgnore]
        public string HostExpanded
        {
            get { return VariableManager.ReplaceVariables(HostFull, this); }
        }

        // The port came from a value given to HostWithPort, not from a template or the editor.
        private bool portFromHostWithPort;

        [XmlIgnore]
        public string HostWithPort
        {
            get
            {
                if (IsWebApplication)
                {
                    return WebBrowserUrl;
                }

                return HostPort > 0 && !string.IsNullOrEmpty(Host) ? Host + ":" + HostPort : Host;
            }
            set
            {
                if (IsWebApplication)
                {
                    WebBrowserUrl = value;
                    return;
                }

                var host = value;
                int port;
                var separator = host == null ? -1 : host.LastIndexOf(':');
                // A single ':' separates the port; several of them mean an IPv6 address.
                if (separator > 0 && host.IndexOf(':') == separator && int.TryParse(host.Substring(separator + 1), out port))
                {
                    Host = host.Substring(0, separator);
                    HostPort = port;
                    portFromHostWithPort = true;
                }
                else
                {
                    Host = host;
                    if (portFromHostWithPort)
                    {
                        HostPort = 0;
                        portFromHostWithPort = false;
                    }
                }
            }
        }

        public string[] AlternateHostList { get; set; }

        public AlternateHostMode AlternateHostMode { get; set; }

        public bool AlternateHostAllowCustomHost { get; set; }

        public bool AlternalteHostVPNBefore { get; set; }

        public string HostUserName { get; set; }

        public string HostDomain { get; set; }

        public string HostPassword { get; set; }

        public ConnectionUserNameFormat UserNameFormat { get; set; }

        public DomainOverrideType DomainOverrideType { get; set; }

        public bool DomainHostOverride { get; set; }

        [XmlIgnore]
        public string UserName
        {
            get { return HostUserName; }
        }

        [XmlIgnore]
        public string DomainName
        {
            get { return HostDomain; }
        }

        public string CredentialConnectionID { get; set; }

        public string PersonalConnectionID { get; set; }

        public string CredentialDynamicValue { get; set; }

        public string CredentialPrivateVaultSearchString { get; set; }

        public string PrivateKeyConnectionID { get; set; }

        public bool PromptCredentials { get; set; }

        public bool AllowPasswordVariable { get; set; }

        public string WakeOnLANBroadcastIPAddress { get; set; }

        public int WakeOnLANPort { get; set; }

        public PingConnectionMethod PingConnectionMode { get; set; }

        #endregion

        #region Display

        public ConnectionDisplayMode DisplayMode { get; set; }

        public DisplayMonitor DisplayMonitor { get; set; }

        public bool OpenEmbedded { get; set; }

        public bool Undocked { get; set; }

        public bool DesktopComposition { get; set; }

        public bool UsesSerialPorts { get; set; }

        public bool UsesWebBrowserApplication { get; set; }

        public WebBrowserApplication WebBrowserApplication { get; set; }

        public string WebBrowserUrl { get; set; }

        public string CommandLineWorkingDirectory { get; set; }

        public string RemoteAppName { get; set; }

        public bool ExludeFromOpenedSession { get; set; }

        public bool DisableUserSpecificSettings { get; set; }

        public bool IsEditOnOpenText { get; set; }

        #endregion

        #region Template and state

        public bool SharedTemplate { get; set; }

        public bool LocalTemplate { get; set; }

        [XmlIgnore]
        public bool IsTemplate
        {
            get { return SharedTemplate || LocalTemplate || ConnectionType == ConnectionType.Template; }
        }

        public bool IsPrivate { get; set; }

        [XmlIgnore]
        public bool PermissionChanged { get; set; }

        [XmlIgnore]
        public IntelligentCacheAction IntelligentCacheAction { get; set; }

        [XmlIgnore]
        public OfflineAction OfflineAction { get; set; }

        [XmlIgnore]
        public Guid DataSourceID { get; set; }

        [XmlIgnore]
        public SerializationMode SerializationMode { get; set; }

        [XmlIgnore]
        public string ClearTextPassword { get; set; }

        /// <summary>
        /// The password as it was when the entry was read from its data source.
        /// </summary>
        [XmlIgnore]
        public string OldPassword
        {
            get { return ClearTextPassword; }
        }

        [XmlIgnore]
        public string QuickConnectValue { get; set; }

        [XmlIgnore]
        public bool IsQuickConnect
        {
            get { return !string.IsNullOrEmpty(QuickConnectValue); }
        }

        [XmlIgnore]
        public string TabTitle { get; set; }

        [XmlIgnore]
        public EmbeddedDataInfo EmbeddedDataInfo { get; set; }

        [XmlIgnore]
        public Connection EndPointConnection { get; set; }

        #endregion

        #region Sub-objects

        public RDPConnection RDP { get; set; }

        public DataEntryConnection DataEntry { get; set; }

        public ToolConnection Tools { get; set; }

        public VPNConnection VPN { get; set; }

        public CredentialsConnection Credentials { get; set; }

        public ConnectionMetaInformation MetaInformation { get; set; }

        [XmlIgnore]
        public bool HasMetaInformation
        {
            get { return MetaInformation != null && !MetaInformation.IsEmpty; }
        }

        public DocumentConnection Document { get; set; }

        public GroupDetailsConnection GroupDetails { get; set; }

        public ConnectionEvents Events { get; set; }

        public SecurityConnection Security { get; set; }

        public PuttyConnection Putty { get; set; }

        public FtpConnection Ftp { get; set; }

        public JumpConnection Jump { get; set; }

        [XmlIgnore]
        public JumpCommandConnection JumpCommand { get; set; }

        public SyncConnection Sync { get; set; }

        public CmdConnection Cmd { get; set; }

        public ScpConnection Scp { get; set; }

        public TerminalConnection Terminal { get; set; }

        public VNCConnection VNC { get; set; }

        public WebDavConnection WebDav { get; set; }

        public LogMeInConnection LogMeIn { get; set; }

        public ConnectionMetaData MetaData { get; set; }

        public TemplateConnection Template { get; set; }

        public RootConnection Root { get; set; }

        #endregion

        #region Hierarchy

        [XmlIgnore]
        public Connection Parent { get; set; }

        [XmlIgnore]
        public bool IsChild
        {
            get { return Parent != null; }
        }

        /// <summary>
        /// The sub-connections of the entry; they are stored with it.
        /// </summary>
        public Connection[] Children
        {
            get { return children; }
            set
            {
                children = value ?? new Connection[0];
                for (int index = 0; index < children.Length; index++)
                {
                    if (children[index] != null)
                    {
                        children[index].Parent = this;
                    }
                }
            }
        }

        public void AddChild(Connection child)
        {
            if (child == null)
            {
                return;
            }

            var list = children.Where(current => current != null && current.ID != child.ID).ToList();
            list.Add(child);
            Children = list.ToArray();
        }

        public void RemoveChild(Connection child)
        {
            if (child == null)
            {
                return;
            }

            children = children.Where(current => current != null && current != child && current.ID != child.ID).ToArray();
            if (child.Parent == this)
            {
                child.Parent = null;
            }
        }

        #endregion

        #region Kinds

        [XmlIgnore]
        public bool IsGroup
        {
            get
            {
                return ConnectionType == ConnectionType.Group
                    || ConnectionType == ConnectionType.ConnectionGroup
                    || ConnectionType == ConnectionType.VirtualGroup
                    || ConnectionType == ConnectionType.TemplateGroup;
            }
        }

        [XmlIgnore]
        public bool IsCredential
        {
            get { return ConnectionType == ConnectionType.Credential; }
        }

        [XmlIgnore]
        public bool IsTypeCredentialEntry
        {
            get
            {
                return ConnectionType == ConnectionType.CredentialEntry
                    || ConnectionType == ConnectionType.DataEntry && DataEntry != null && DataEntry.HasType(DataEntryConnectionType.Credential);
            }
        }

        [XmlIgnore]
        public bool IsDocument
        {
            get { return ConnectionType == ConnectionType.Document; }
        }

        [XmlIgnore]
        public bool IsTypeContact
        {
            get { return ConnectionType == ConnectionType.Contact; }
        }

        [XmlIgnore]
        public bool IsTypeMacro
        {
            get { return ConnectionType == ConnectionType.Macro; }
        }

        [XmlIgnore]
        public bool IsTypeTask
        {
            get
            {
                return ConnectionType == ConnectionType.Tool
                    || ConnectionType == ConnectionType.Tool_Application
                    || ConnectionType == ConnectionType.SessionTool;
            }
        }

        [XmlIgnore]
        public bool IsScript
        {
            get { return ConnectionType == ConnectionType.SessionScriptTool || ConnectionType == ConnectionType.PowerShell; }
        }

        [XmlIgnore]
        public bool IsSessionTool
        {
            get { return ConnectionType == ConnectionType.SessionTool; }
        }

        [XmlIgnore]
        public bool IsVPN
        {
            get { return ConnectionType == ConnectionType.VPN; }
        }

        /// <summary>
        /// True when the entry runs the given remote application (no remote application matches none).
        /// </summary>
        public bool IsRemoteApp(string remoteAppName)
        {
            return string.Equals(RemoteAppName ?? string.Empty, remoteAppName ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        [XmlIgnore]
        public bool IsInformation
        {
            get
            {
                return ConnectionType == ConnectionType.DataEntry
                    || ConnectionType == ConnectionType.Contact
                    || ConnectionType == ConnectionType.Document
                    || ConnectionType == ConnectionType.Credential
                    || ConnectionType == ConnectionType.CredentialEntry
                    || ConnectionType == ConnectionType.Note;
            }
        }

        [XmlIgnore]
        public bool IsRDMDataSource
        {
            get { return ConnectionType == ConnectionType.Sync || ConnectionType == ConnectionType.Synchronizer; }
        }

        [XmlIgnore]
        public bool IsShortcut
        {
            get { return ConnectionType == ConnectionType.Jump || ConnectionType == ConnectionType.MetaConnection; }
        }

        [XmlIgnore]
        public bool IsShortcutRoot
        {
            get { return ConnectionType == ConnectionType.RootConnection; }
        }

        [XmlIgnore]
        public bool IsWebApplication
        {
            get
            {
                return ConnectionType == ConnectionType.Web
                    || ConnectionType == ConnectionType.WebBrowser
                    || ConnectionType == ConnectionType.Website;
            }
        }

        [XmlIgnore]
        public bool IsInternetType
        {
            get
            {
                return IsWebApplication
                    || ConnectionType == ConnectionType.Internet
                    || ConnectionType == ConnectionType.Chrome
                    || ConnectionType == ConnectionType.Firefox
                    || ConnectionType == ConnectionType.Edge;
            }
        }

        [XmlIgnore]
        public bool IsTypeRemoteSession
        {
            get
            {
                switch (ConnectionType)
                {
                    case ConnectionType.RDP:
                    case ConnectionType.RDPConfigured:
                    case ConnectionType.RDPFile:
                    case ConnectionType.RemoteDesktop:
                    case ConnectionType.RemoteDesktopConsole:
                    case ConnectionType.VNC:
                    case ConnectionType.TightVNC:
                    case ConnectionType.AppleRemoteDesktop:
                    case ConnectionType.ARD:
                    case ConnectionType.TeamViewer:
                    case ConnectionType.TeamViewerFull:
                    case ConnectionType.AnyDesk:
                    case ConnectionType.Citrix:
                    case ConnectionType.ICA:
                    case ConnectionType.HP_RGS:
                    case ConnectionType.Dameware:
                    case ConnectionType.ScreenConnect:
                    case ConnectionType.Splashtop:
                    case ConnectionType.LogMeIn:
                    case ConnectionType.VMRC:
                    case ConnectionType.VMWareHorizon:
                    case ConnectionType.VMwareHorizonView:
                    case ConnectionType.VMWareRemote:
                    case ConnectionType.XWindow:
                    case ConnectionType.Seamless_Connection:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private bool IsTerminal
        {
            get
            {
                switch (ConnectionType)
                {
                    case ConnectionType.SSH:
                    case ConnectionType.SSHShell:
                    case ConnectionType.SSHShellLegacy:
                    case ConnectionType.Telnet:
                    case ConnectionType.TelnetRaw:
                    case ConnectionType.Rlogin:
                    case ConnectionType.Putty:
                    case ConnectionType.Terminal:
                    case ConnectionType.Mosh:
                        return true;
                    default:
                        return false;
                }
            }
        }

        [XmlIgnore]
        public bool IsSession
        {
            get { return !IsGroup && !IsInformation && !IsTemplate && ConnectionType != ConnectionType.None && ConnectionType != ConnectionType.RootConnection; }
        }

        [XmlIgnore]
        public bool IsSimpleConnection
        {
            get { return IsSession && !IsChild && Children.Length == 0; }
        }

        [XmlIgnore]
        public bool IsJump
        {
            get { return Jump != null && Jump.JumpType != JumpType.Default; }
        }

        [XmlIgnore]
        public bool IsExternalRepository
        {
            get
            {
                Guid repositoryID;
                return !string.IsNullOrEmpty(RepositoryID) && Guid.TryParse(RepositoryID, out repositoryID) && repositoryID != Guid.Empty;
            }
        }

        [XmlIgnore]
        public bool CanExecuteQuickScript
        {
            get { return IsTypeRemoteSession || IsTerminal; }
        }

        [XmlIgnore]
        public bool CanExecuteScript
        {
            get { return IsSession; }
        }

        [XmlIgnore]
        public bool CanExecuteTerminalScript
        {
            get { return IsTerminal; }
        }

        [XmlIgnore]
        public bool CanLogOff
        {
            get
            {
                return ConnectionType == ConnectionType.RDP
                    || ConnectionType == ConnectionType.RDPConfigured
                    || ConnectionType == ConnectionType.RDPFile
                    || ConnectionType == ConnectionType.RemoteDesktop
                    || ConnectionType == ConnectionType.RemoteDesktopConsole;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a missing sub-object and links the sub-connections, after the entry was read.
        /// </summary>
        public void Initialize()
        {
            InitializeSubObjects();
            Children = children;
        }

        /// <summary>
        /// Returns a deep copy of the entry, with the same ID.
        /// </summary>
        /// <param name="includeChildren">True to copy the sub-connections too.</param>
        /// <param name="keepParent">True to keep the link to the parent entry.</param>
        public Connection Clone(bool includeChildren, bool keepParent)
        {
            var clone = DeepCopy();

            if (!includeChildren)
            {
                clone.Children = new Connection[0];
            }

            clone.Parent = keepParent ? Parent : null;
            return clone;
        }

        /// <summary>
        /// The values the server keeps in clear beside the encrypted entry.
        /// </summary>
        public Entities.ConnectionMetaDataEntity ToMetaDataEntity()
        {
            return new Entities.ConnectionMetaDataEntity { ConnectionType = ConnectionType, Group = Group, Name = Name };
        }

        public Connection Copy()
        {
            return Copy(null);
        }

        /// <summary>
        /// Returns a deep copy of the entry and of its sub-connections, with the same ID.
        /// </summary>
        public Connection Copy(ConnectionCopyParameters parameters)
        {
            var copy = DeepCopy();
            copy.Parent = Parent;

            if (parameters != null && parameters.ResetGroupName)
            {
                copy.Group = string.Empty;
            }

            return copy;
        }

        public void ApplyOverride(BaseConnectionOverride connectionOverride, bool applyCredentials)
        {
            if (connectionOverride == null || !applyCredentials || !connectionOverride.OverrideCredential)
            {
                return;
            }

            if (connectionOverride.CredentialConnectionID != Guid.Empty)
            {
                CredentialConnectionID = connectionOverride.CredentialConnectionID.ToString();
                PersonalConnectionID = connectionOverride.PersonalCredentialConnectionID;
                return;
            }

            if (!string.IsNullOrEmpty(connectionOverride.PersonalCredentialConnectionID))
            {
                CredentialConnectionID = PersonalCredentialID;
                PersonalConnectionID = connectionOverride.PersonalCredentialConnectionID;
                return;
            }

            var credentials = connectionOverride.Credentials;
            if (credentials != null)
            {
                CredentialConnectionID = string.Empty;
                PersonalConnectionID = string.Empty;
                HostUserName = credentials.UserName;
                HostDomain = credentials.Domain;
                HostPassword = credentials.Password;
            }
        }

        /// <summary>
        /// Returns whether the entry is kept by the filters of the data source: it belongs to one of the
        /// departments or folders given; no filter keeps every entry.
        /// </summary>
        public bool IsFiltered(string[] filters)
        {
            if (filters == null || filters.Length == 0)
            {
                return true;
            }

            foreach (var filter in filters.Where(filter => !string.IsNullOrWhiteSpace(filter)).Select(filter => filter.Trim()))
            {
                if (MetaInformation != null && string.Equals(MetaInformation.Department, filter, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                var folder = filter.TrimEnd('\\');
                if (Groups.Any(group => string.Equals(group, folder, StringComparison.OrdinalIgnoreCase)
                    || group.StartsWith(folder + @"\", StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }

            return false;
        }

        public bool SetPassword(string password)
        {
            if (ConnectionType == ConnectionType.Credential && Credentials != null)
            {
                Credentials.Password = password;
                return true;
            }

            HostPassword = password;
            return true;
        }

        public IsOnlineParameter ToIsOnlineParameter()
        {
            return new IsOnlineParameter(Host, HostPort)
            {
                Method = PingConnectionMode
            };
        }

        /// <summary>
        /// Drops the runtime links of the entry; its stored values stay.
        /// </summary>
        public void Dispose()
        {
            EmbeddedDataInfo = null;
            Parent = null;
            EndPointConnection = null;
            if (JumpCommand != null)
            {
                JumpCommand.ParentConnection = null;
            }
        }

        private Connection DeepCopy()
        {
            var xmlSerializer = serializer ?? (serializer = new XmlSerializer(typeof(Connection)));
            Connection copy;
            using (var stream = new MemoryStream())
            {
                xmlSerializer.Serialize(stream, this);
                stream.Position = 0;
                copy = (Connection)xmlSerializer.Deserialize(stream);
            }

            new ConnectionSubData(this).Restore(copy);
            return copy;
        }

        private void InitializeSubObjects()
        {
            RDP = RDP ?? new RDPConnection();
            DataEntry = DataEntry ?? new DataEntryConnection();
            Tools = Tools ?? new ToolConnection();
            VPN = VPN ?? new VPNConnection();
            Credentials = Credentials ?? new CredentialsConnection();
            MetaInformation = MetaInformation ?? new ConnectionMetaInformation();
            Document = Document ?? new DocumentConnection();
            GroupDetails = GroupDetails ?? new GroupDetailsConnection();
            Events = Events ?? new ConnectionEvents();
            Security = Security ?? new SecurityConnection();
            Putty = Putty ?? new PuttyConnection();
            Ftp = Ftp ?? new FtpConnection();
            Jump = Jump ?? new JumpConnection();
            JumpCommand = JumpCommand ?? new JumpCommandConnection();
            Sync = Sync ?? new SyncConnection();
            Cmd = Cmd ?? new CmdConnection();
            Scp = Scp ?? new ScpConnection();
            Terminal = Terminal ?? new TerminalConnection();
            VNC = VNC ?? new VNCConnection();
            WebDav = WebDav ?? new WebDavConnection();
            LogMeIn = LogMeIn ?? new LogMeInConnection();
            MetaData = MetaData ?? new ConnectionMetaData();
            Template = Template ?? new TemplateConnection();
            Root = Root ?? new RootConnection();
        }

        #endregion
    }
}
