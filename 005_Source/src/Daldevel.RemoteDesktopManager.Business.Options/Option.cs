/*
 * Holds application-wide settings as one XML-serializable object, split across partial class
 * declarations. The parameterless constructor creates every collection empty, calls
 * ApplyDefaultValues, then assigns a long run of starting values, many of them by comparing the
 * result of l.c with zero. XmlSerializer builds objects through this constructor before it reads
 * elements, so these values remain for any setting absent from a stored document. DefaultValue
 * attributes let the serializer skip a property whose value equals the declared one. The safe
 * application password is kept only as SafeApplicationPasswordInfo, a check value encrypted under
 * the key, so setting, validating and testing the password all go through EncryptionManager's
 * basic encrypt and decrypt calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    [Serializable]
    [XmlSerializerAssembly("RemoteDesktopManager.Core.XmlSerializers")]
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// The collection fields are readonly, so only a constructor can replace them; callers
        /// change their contents in place, and any reference handed out stays tied to the same list
        /// for the object's lifetime.
        /// </summary>
        private readonly List<OptionGlobalAddOnSettings> addOnGlobalSettings;
        private readonly List<string> connectionColumns;
        private readonly List<string> connectionStatusReportSelectedStatusIDs;
        private readonly List<CustomInstallationPath> customInstallationPathList;
        private readonly SortableBindingList<BaseConnectionDataSource> dataSourceList;
        private readonly List<string> deleteOnStartUp;
        private readonly List<string> excludedTypes;
        private readonly List<CustomInstallationPath> executableOverrideList;
        private readonly SortableBindingList<string> filters;
        private readonly SortableBindingList<string> logMessageFilters;
        private readonly SortableBindingList<string> quickConnect;
        private readonly List<string> lucidRefreshTokens;
        private readonly List<LogFilter> savedLogFilterList;
        private readonly List<OptionSessionTool> sessionTools;
        private readonly SortableBindingList<Connection> templates;
        private readonly List<TreeListColumnInfo> treeColumns;
        private readonly List<OptionVariable> variables;
        /// <summary>
        /// These fields are not readonly. passwordConfigurationTemplates and passwordGenerator get
        /// fresh instances in the constructor, while autoLockTimeOut, connectionConstructorType,
        /// rdmoUrl and secretServerVersion are not assigned directly anywhere in this code.
        /// </summary>
        private int autoLockTimeOut;
        private ConnectionConstructorType connectionConstructorType;
        private List<PasswordConfiguration> passwordConfigurationTemplates;
        private PasswordConfiguration passwordGenerator;
        private string rdmoUrl;
        private SecretServerVersion secretServerVersion;

        /// <summary>
        /// DefaultValue only tells the serializer which value it may omit from the XML; it does not
        /// by itself assign that value to the property.
        /// </summary>
        [DefaultValue(false)]
        public bool AlwaysOpenSessionInLandscapeMode { get; set; }

        /// <summary>
        /// The timer is in milliseconds, so the declared default of 60000 is one minute.
        /// </summary>
        [DefaultValue(60000)]
        public int ApplicationLockTimerMs { get; set; }

        public Guid AutofillDatasourceID { get; set; }

        [DefaultValue(true)]
        public bool ConfirmBeforeCancellingChanges { get; set; }

        [DefaultValue(false)]
        public bool DisableInputButtons { get; set; }

        [DefaultValue(EntryTouchAction.Open)]
        public EntryTouchAction EntryTouchAction { get; set; }

        public List<string> HelpMessageTagsSeen { get; set; }

        [DefaultValue(false)]
        public bool HideRepositorySelector { get; set; }

        /// <summary>
        /// Created empty in the constructor and written to XML only when
        /// ShouldSerializeInstalledCertificates reports at least one item.
        /// </summary>
        public List<global::Services.Android.CertificateItem> InstalledCertificates { get; set; }

        [DefaultValue("")]
        public string KeyboardLayoutStr { get; set; }

        [DefaultValue("")]
        public string KeyboardLayoutText { get; set; }

        /// <summary>
        /// XmlIgnore keeps this ID out of the stored XML, so it lasts only as long as the in-memory
        /// object.
        /// </summary>
        [XmlIgnore]
        public Guid LastAutofillResquestID { get; set; }

        public Guid LastDataSourceGuid { get; set; }

        [DefaultValue(0)]
        public int MasterPasswordFailedAttemptsCount { get; set; }

        /// <summary>
        /// Nullable, so null means no lock time is recorded; DefaultValue(null) lets the serializer
        /// omit the element in that case.
        /// </summary>
        [DefaultValue(null)]
        public DateTime? MasterPasswordLockedUntil { get; set; }

        [DefaultValue(false)]
        public bool OpenWebSessionsInExternalBrowserWhenDisplayModeIsExternal { get; set; }

        [DefaultValue(false)]
        public bool OverrideLanguage { get; set; }

        [DefaultValue(true)]
        public bool ProtectDataFromScreenCapture { get; set; }

        /// <summary>
        /// Selects which entry of the Consts screen tables the override getters read;
        /// ScreenSize.Custom switches them to the two custom fields instead.
        /// </summary>
        [DefaultValue(ScreenSize.Default)]
        public ScreenSize RDPScreenSizeOverride { get; set; }

        [DefaultValue(0)]
        public int RDPScreenSizeOverrideCustomHeight { get; set; }

        [DefaultValue(0)]
        public int RDPScreenSizeOverrideCustomWidth { get; set; }

        /// <summary>
        /// Stored separately from the size; the width and height getters below do not check this
        /// flag and return a size either way.
        /// </summary>
        [DefaultValue(false)]
        public bool RDPScreenSizeOverrideEnabled { get; set; }

        /// <summary>
        /// Get-only, so XmlSerializer does not write it; the height comes from the custom value for
        /// ScreenSize.Custom and otherwise from a table indexed by the enum value.
        /// </summary>
        public int RDPScreenSizeOverrideRdpScreenHeight
        {
            get
            {
                if (RDPScreenSizeOverride == ScreenSize.Custom)
                {
                    return RDPScreenSizeOverrideCustomHeight;
                }

                // The enum's integer value is used directly as the array index, so every
                // non-Custom ScreenSize value must fall inside Consts.RDP_SCREEN_HEIGHT or the
                // getter throws IndexOutOfRangeException; a value of 2, for example, reads
                // RDP_SCREEN_HEIGHT[2].
                return Consts.RDP_SCREEN_HEIGHT[(int)RDPScreenSizeOverride];
            }
        }

        /// <summary>
        /// Mirrors the height getter: with RDPScreenSizeOverride set to Custom and
        /// RDPScreenSizeOverrideCustomWidth at 1280 it returns 1280, while any other size reads
        /// Consts.RDP_SCREEN_WIDTH at the enum's index.
        /// </summary>
        public int RDPScreenSizeOverrideRdpScreenWidth
        {
            get
            {
                if (RDPScreenSizeOverride == ScreenSize.Custom)
                {
                    return RDPScreenSizeOverrideCustomWidth;
                }

                return Consts.RDP_SCREEN_WIDTH[(int)RDPScreenSizeOverride];
            }
        }

        /// <summary>
        /// Holds the encrypted check value rather than the password itself; each safe-password
        /// method below either reads or rewrites this string.
        /// </summary>
        [DefaultValue("")]
        public string SafeApplicationPasswordInfo { get; set; }

        [DefaultValue(false)]
        public bool SendInputAsUnicode { get; set; }

        [DefaultValue(true)]
        public bool SessionEnableFullScreenGesture { get; set; }

        [DefaultValue(false)]
        public bool SessionInvertBluetoothMouseButtons { get; set; }

        [DefaultValue(false)]
        public bool SessionInvertMouseWheelDirection { get; set; }

        [DefaultValue(false)]
        public bool SessionOpenFullScreen { get; set; }

        [DefaultValue(SessionPointerSizeMode.Medium)]
        public SessionPointerSizeMode SessionPointerSizeMode { get; set; }

        [DefaultValue(false)]
        public bool SessionShowAndroidStatusBar { get; set; }

        [DefaultValue(SessionTabBarDisplayMode.Default)]
        public SessionTabBarDisplayMode SessionTabBarDisplayMode { get; set; }

        [DefaultValue(false)]
        public bool TerminalUseLargeToolbar { get; set; }

        [DefaultValue(false)]
        public bool UseFingerprint { get; set; }

        [DefaultValue(false)]
        public bool UseTouchpadModeByDefault { get; set; }

        /// <summary>
        /// Overwrites SafeApplicationPasswordInfo with the check value encrypted under key; from
        /// then on, validation succeeds only for a key under which DecryptBasic gives a non-null
        /// result.
        /// </summary>
        public void SetSafeApplicationPassword(string key)
        {
            EncryptSafeApplicationPassword(key);
        }

        /// <summary>
        /// Success depends only on whether decryption returns non-null; the decrypted text is not
        /// compared with the check value.
        /// </summary>
        public bool ValidateSafeApplicationPassword(string key)
        {
            return CanDecryptSafeApplicationPassword(key);
        }

        /// <summary>
        /// True when the stored info decrypts with the key from GetDefaultSafeApplicationPassword,
        /// which is the key the constructor encrypts under.
        /// </summary>
        public bool IsUsingDefaultSafeApplicationPassword()
        {
            return CheckDefaultSafeApplicationPassword();
        }

        /// <summary>
        /// Counts a password as present when the empty string fails to decrypt the stored info; if
        /// the info was encrypted under the empty string, this returns false.
        /// </summary>
        public bool HasSafeApplicationPassword()
        {
            return CheckHasSafeApplicationPassword();
        }

        /// <summary>
        /// XmlSerializer calls a ShouldSerialize method named after a property to decide whether to
        /// write that property, so a null or empty certificate list is left out of the XML.
        /// </summary>
        public bool ShouldSerializeInstalledCertificates()
        {
            return InstalledCertificates != null && InstalledCertificates.Count > 0;
        }

        /// <summary>
        /// Supplies the plaintext that EncryptSafeApplicationPassword encrypts; only its encrypted
        /// form is ever stored on this object.
        /// </summary>
        private static string GetSafeApplicationPasswordCheckValue()
        {
            return global::k.a(59472);
        }

        private bool CheckHasSafeApplicationPassword()
        {
            return !ValidateSafeApplicationPassword(string.Empty);
        }

        private bool CheckDefaultSafeApplicationPassword()
        {
            return ValidateSafeApplicationPassword(GetDefaultSafeApplicationPassword());
        }

        /// <summary>
        /// DecryptBasic receives the stored info and the candidate key, and a null result is taken
        /// to mean the key does not match.
        /// </summary>
        private bool CanDecryptSafeApplicationPassword(string key)
        {
            return EncryptionManager.DecryptBasic(SafeApplicationPasswordInfo, key) != null;
        }

        private void EncryptSafeApplicationPassword(string key)
        {
            SafeApplicationPasswordInfo = EncryptionManager.EncryptBasic(GetSafeApplicationPasswordCheckValue(), key);
        }

        /// <summary>
        /// Runs both for new settings and for each XmlSerializer deserialization, so every
        /// assignment here is the fallback for a property the stored XML lacks; values present in
        /// the XML overwrite these afterwards.
        /// </summary>
        public Option()
        {
            // Every collection field and InstalledCertificates gets a new empty instance, so none
            // of them is null after construction.
            addOnGlobalSettings = new List<OptionGlobalAddOnSettings>();
            connectionColumns = new List<string>();
            connectionStatusReportSelectedStatusIDs = new List<string>();
            customInstallationPathList = new List<CustomInstallationPath>();
            dataSourceList = new SortableBindingList<BaseConnectionDataSource>();
            deleteOnStartUp = new List<string>();
            excludedTypes = new List<string>();
            executableOverrideList = new List<CustomInstallationPath>();
            filters = new SortableBindingList<string>();
            logMessageFilters = new SortableBindingList<string>();
            quickConnect = new SortableBindingList<string>();
            lucidRefreshTokens = new List<string>();
            savedLogFilterList = new List<LogFilter>();
            sessionTools = new List<OptionSessionTool>();
            templates = new SortableBindingList<Connection>();
            treeColumns = new List<TreeListColumnInfo>();
            variables = new List<OptionVariable>();
            passwordConfigurationTemplates = new List<PasswordConfiguration>();
            passwordGenerator = new PasswordConfiguration();
            InstalledCertificates = new List<global::Services.Android.CertificateItem>();
            // The assignments after this call override whatever ApplyDefaultValues sets for the
            // same properties; moving the call to the end would let its values win instead.
            ApplyDefaultValues();

            // Boolean settings are derived by comparing the int returned by l.c with zero: any
            // non-zero result gives true and zero gives false.
            IncludeDocumentsInFilter = global::l.c(4) != 0;
            IncludeContactsInFilter = global::l.c(4) != 0;
            IncludeCredentialsInFilter = global::l.c(4) != 0;
            IncludeSessionToolsInFilter = global::l.c(4) != 0;
            IncludeSessionsInFilter = global::l.c(4) != 0;
            IncludeShortcutsInFilter = global::l.c(4) != 0;
            IncludeVPNInFilter = global::l.c(4) != 0;
            IncludeDataEntryInFilter = global::l.c(4) != 0;
            IncludeSyncInFilter = global::l.c(4) != 0;
            IncludeExpiredEntryInReport = global::l.c(4) != 0;
            IncludeExpiredWarrantyInReport = global::l.c(4) != 0;

            IncludeExpiredSoftwareRenewalInReport = global::l.c(4) != 0;
            IncludeStatusMessageInReport = global::l.c(4) != 0;
            IncludeExpiredPassportInReport = global::l.c(4) != 0;
            IncludeExpiringEntryInReport = global::l.c(4) != 0;
            IncludeExpiringWarrantyInReport = global::l.c(4) != 0;
            IncludeExpiringSoftwareRenewalInReport = global::l.c(4) != 0;
            IncludeExpiringPassportInReport = global::l.c(4) != 0;
            // Some results of l.c are used directly as numbers, as for this packet count and the
            // intervals, timeouts, counts and sizes further down, rather than being turned into
            // booleans.
            IsOnlineVPNPacketCount = global::l.c(3);
            AppActivateAutoFocus = global::l.c(4) != 0;
            AutoFocusDashboard = global::l.c(4) != 0;
            AutoFocusTabOnItemSelect = global::l.c(4) != 0;

            AutoFocusItemOnTabSelect = global::l.c(4) != 0;
            ForceFullReconnectWithRDPGateway = global::l.c(4) != 0;
            // Enum settings cast the integer from l.c to the enum type; C# allows such a cast even
            // when no named member has that value, so no check happens here.
            ConnectionView = (AllConnectionView)global::l.c(3);
            MRUConnectionView = (AllConnectionView)global::l.c(3);
            FavoriteConnectionView = (AllConnectionView)global::l.c(3);
            GroupConnectionView = (AllConnectionView)global::l.c(5);
            ApplicationToolConnectionView = (AllConnectionView)global::l.c(3);
            OpenedConnectionView = (AllConnectionView)global::l.c(3);
            LocalLogDateFilter = (DateFilter)global::l.c(29);
            LocalLogDateUsed = global::l.c(4) != 0;
            // String settings start as string.Empty, so they stay non-null unless the XML or a
            // caller assigns null.
            LocalLogVersion = string.Empty;

            LocalLogMessage = string.Empty;
            LocalLogRecord = (LocalLogRecordType)global::l.c(5);
            LogGlobalDateFilter = (DateFilter)global::l.c(29);
            ReOpenLastDatasource = global::l.c(4) != 0;
            UseDefaultRegistration = global::l.c(4) != 0;
            FindRDPGatewayInWindowsVault = global::l.c(4) != 0;
            // CurrentLanguage here, and QuickConnectPrefix, RDMOUrl, QuickConnectType,
            // DefaultCertificateCommonName and DuplicateEntrySuffix below, take their starting
            // text from k.a with a fixed argument.
            CurrentLanguage = global::k.a(14808);
            // ApplicationPassword is the only string setting in this constructor that starts as
            // null instead of string.Empty.
            ApplicationPassword = null;
            ApplicationPasswordEncrypt = global::l.c(0) != 0;
            EncryptionInfo = string.Empty;
            ApplicationLogPath = string.Empty;

            AutoUpdateSuffix = string.Empty;
            CustomSettings = string.Empty;
            DefaultScreenShotFolder = string.Empty;
            DefaultSaveAsDocumentPath = string.Empty;
            LastOpenedPlayList = string.Empty;
            RDMOUserName = string.Empty;
            SelectedNewEntryItem = string.Empty;
            CheckForUpdateVersionToSkip = string.Empty;
            AutoRefreshStateInterval = global::l.c(1217);
            ProfilerLevel = global::l.c(4);
            UseConnectionLoaderManager = global::l.c(4) != 0;

            CheckForUpdateAtStartup = global::l.c(4) != 0;
            PingConnectionMode = (PingConnectionMode)global::l.c(4);
            RDClientAdditionalParameters = string.Empty;
            RDClientInstallationPath = string.Empty;
            RemoteEventLog = (RemoteEventLog)global::l.c(4);
            RemoteEventType = (RemoteEventType)global::l.c(0);
            RemoteEventDateFilter = (DateFilter)global::l.c(4);
            RemoteToolsCustomProxyServerHost = string.Empty;
            RemoteToolsCustomProxyServerPort = global::l.c(3312);
            RemoteToolsMode = (RemoteCommandMode)global::l.c(0);
            ForceLocalhostWithDynamicPort = (DefaultBoolean)global::l.c(5);

            ErrorIncludeDiagnostic = global::l.c(4) != 0;
            ErrorName = string.Empty;
            ErrorCompany = string.Empty;
            ErrorEmail = string.Empty;
            UseTempFolder = global::l.c(4) != 0;
            ConfirmExit = global::l.c(4) != 0;
            ShowSplashscreen = global::l.c(4) != 0;
            ShowFavoriteInConnectionList = global::l.c(4) != 0;
            LogConnection = (LogConnectionType)global::l.c(4);
            PingTimeout = global::l.c(1257);
            PingContinuousWaitTime = global::l.c(1311);

            PingConnectionMethod = (PingConnectionMethod)global::l.c(4);
            CheckForServerAvailability = global::l.c(4) != 0;
            BatchOpenWaitInterval = global::l.c(4);
            FilterMaxItem = global::l.c(33);
            MRUMaxItem = global::l.c(33);
            MRUPasswordPatternMaxItem = global::l.c(33);
            QuickConnectMaxItem = global::l.c(33);
            LogMessageFilterMaxItem = global::l.c(33);
            QuickConnectPrefix = global::k.a(59393);
            ScreenshotJpegQuality = global::l.c(1251);
            OpenedConnectionAutoRefreshInterval = global::l.c(1291);

            RefreshBeforeEdit = global::l.c(4) != 0;
            DefaultMD5Hash = string.Empty;
            EnsureKeePassPresent = global::l.c(4) != 0;
            EnsurePasswordVaultManagerPresent = global::l.c(4) != 0;
            RDMOUrl = global::k.a(59408);
            KeePassDelay = global::l.c(1217);
            TreeViewFullRowSelect = global::l.c(4) != 0;
            CommandLineCodePage = global::l.c(2795);
            RDMOSafePassword = string.Empty;
            RDMOSyncDataSources = global::l.c(4) != 0;
            OfflineSafePassword = string.Empty;

            OfflineSecurity = (OfflineSecurity)global::l.c(0);
            PlayListConfirmationAtStartup = global::l.c(4) != 0;
            EmbeddedSplitterDistance = global::l.c(1814);
            TrayiconIncludeDataSources = global::l.c(4) != 0;
            TrayiconIncludeFilter = global::l.c(4) != 0;
            TrayiconIncludeMaximize = global::l.c(4) != 0;
            TrayiconIncludeMRU = global::l.c(4) != 0;
            TrayiconIncludeOpenedSessions = global::l.c(4) != 0;
            TrayiconIncludeRestore = global::l.c(4) != 0;
            TrayiconIncludeSessions = global::l.c(4) != 0;
            TrayiconIncludeQuickConnect = global::l.c(4) != 0;

            TrayiconIncludeExternalTools = global::l.c(4) != 0;
            GrabInput = global::l.c(4) != 0;

            QuickConnectSorted = global::l.c(4) != 0;
            QuickConnectType = global::k.a(11719);
            AutoCloseTabOnDisconnect = global::l.c(4) != 0;
            UseRDPGenericCredential = global::l.c(4) != 0;
            UseRDPGatewayGenericCredential = global::l.c(4) != 0;
            ResetNavigationPaneLayout = global::l.c(4) != 0;
            ResetFilterSettings = global::l.c(4) != 0;
            ResetQuickAccessToolBarLayout = global::l.c(4) != 0;
            ResetWindowsLayout = global::l.c(4) != 0;

            ResetTreeColumns = global::l.c(4) != 0;
            ShowGroupSubConnections = global::l.c(4) != 0;
            ShowHeaderSectionPane = global::l.c(4) != 0;
            ShowFooterSectionPane = global::l.c(4) != 0;
            ShowSessionSectionPane = global::l.c(4) != 0;
            ShowTabbedSectionPane = global::l.c(4) != 0;
            ShowTabbedGroupSectionPane = global::l.c(4) != 0;
            ShowTabbedGroupSectionBar = global::l.c(4) != 0;
            ShowTabsOnUndockedWindows = global::l.c(4) != 0;
            ShowImageInTabPage = global::l.c(4) != 0;
            ShowDashboardSectionPane = global::l.c(4) != 0;

            ShowTopSectionPane = global::l.c(4) != 0;
            FavoriteShowSubConnections = global::l.c(4) != 0;
            BroadcastCopyMessage = global::l.c(4) != 0;
            AutoLockTimeOut = global::l.c(28);
            UseSQLConnection = global::l.c(4) != 0;
            ShowTabTitleInApplicationBar = global::l.c(4) != 0;
            ApplicationNameOverride = string.Empty;
            EmbeddedDelay = global::l.c(1323);
            UseBoldFontInTreeView = global::l.c(4) != 0;
            FreDashBoardHorizontalSplitterCollapsed = global::l.c(4) != 0;
            CheckOpenedConnectionOnClose = global::l.c(4) != 0;

            RDPSmartSizingStreched = global::l.c(4) != 0;
            RDPVersion = (RDPVersion)global::l.c(30);
            RDPLogOffMethod = (RDPLogOffMethod)global::l.c(4);
            RDPLogOffMacroType = (RDPLogOffMacroType)global::l.c(3);
            VPNExistingSessionWaitTime = global::l.c(28);
            DetailsRefreshDelay = global::l.c(1302);
            // DefaultProxy here, and Terminal, Inventory and CopyOptionParameters further down,
            // get new objects, so these nested settings are non-null on a fresh instance.
            DefaultProxy = new ProxySettings();
            VirtualMachineThumbnailHeight = global::l.c(1688);
            VirtualMachineThumbnailWidth = global::l.c(1833);
            DefaultMailToSubject = string.Empty;
            DefaultMailToBody = string.Empty;

            DefaultPlayList = string.Empty;
            TaskbarVisibility = (UIElementVisibility)global::l.c(4);
            TrayiconVisibility = (UIElementVisibility)global::l.c(4);
            // DateTime.Today is the local date at midnight; because deserialization also runs this
            // constructor, a stored CreationDate replaces it only when that element is present.
            CreationDate = DateTime.Today;
            MultiOpenConnectionWarning = global::l.c(4) != 0;
            MultiOpenConnectionWarningCount = global::l.c(4);
            TeamViewerManagerDatabaseInfo = string.Empty;
            TeamViewerIsIDAutoFormated = global::l.c(4) != 0;
            LoadSubConnectionInTreeView = global::l.c(4) != 0;
            WakeOnLanPort = global::l.c(30);
            WakeOnLanAutoCloseMessageSeconds = global::l.c(33);

            WakeOnLanAutoCloseMessage = global::l.c(4) != 0;
            PortScanTimeout = global::l.c(28);
            // FavoriteConnectionView was already assigned earlier in this constructor with a
            // different argument to l.c; this later assignment is the value the object keeps.
            FavoriteConnectionView = (AllConnectionView)global::l.c(5);
            PersonalConnectionView = (AllConnectionView)global::l.c(3);
            OpenSessionShortcutSilent = global::l.c(4) != 0;
            AttachmentListView = (AllConnectionView)global::l.c(4);
            StandardRegistrationEmail = string.Empty;
            StandardRegistrationTag = string.Empty;
            StandardRegistrationDate = string.Empty;
            FilterInterval = global::l.c(1302);
            ClearClipboardDelay = global::l.c(33);

            RibbonExpanded = global::l.c(4) != 0;
            DefaultOpenEmbedded = global::l.c(4) != 0;
            ShowCredentialInTrayIcon = global::l.c(4) != 0;
            SelectedNewEntryNode = (ItemTypeEnum)global::l.c(29);
            DataSourceLocation = (DataSourceLocation)global::l.c(3);
            AllowTabArrangement = global::l.c(4) != 0;
            AllowTabUndocking = global::l.c(4) != 0;
            TreeViewItemHeight = global::l.c(1173);
            // DefaultOpenEmbedded is assigned a second time here, with the same l.c argument as
            // before; the later assignment is the one that holds.
            DefaultOpenEmbedded = global::l.c(4) != 0;
            LogGlobalAllRepositories = global::l.c(4) != 0;
            LogGlobalDateUsed = global::l.c(4) != 0;

            LogGlobalGroupName = string.Empty;
            LogGlobalMachineName = string.Empty;
            LogGlobalMessage = string.Empty;
            LogGlobalUserName = string.Empty;
            LogGlobalOnOpenComments = string.Empty;
            LogGlobalOnCloseComments = string.Empty;
            ShowFilterDialogOnDoubleClick = global::l.c(4) != 0;
            LogMeInProcessTime = global::l.c(1985);
            DefaultCertificateCommonName = global::k.a(10350);
            DefaultCertificateKeySize = (CertificateKeySize)global::l.c(3);
            TodoRefreshDelay = global::l.c(5);

            AllowEmptyRDPPassword = global::l.c(4) != 0;
            DefaultRDPClientSpec = (RDPClientSpec)global::l.c(4);
            RDPDisplayMode = (ConnectionDisplayMode)global::l.c(5);
            RDPDisplayMonitor = (DisplayMonitor)global::l.c(27);
            InternalRDPCertificateVerification = global::l.c(0) != 0;
            EngineMac = (RDPEngineMac)global::l.c(0);
            FreeRDPGatewayTransport = (FreeRDPGatewayTransport)global::l.c(3);
            UseOpenGL = global::l.c(0) != 0;
            // These four assignments set the screen size override's enabled flag, its size and
            // both custom dimensions, each from l.c(0); the width and height getters above read
            // the last three.
            RDPScreenSizeOverrideEnabled = global::l.c(0) != 0;
            RDPScreenSizeOverride = (ScreenSize)global::l.c(0);
            RDPScreenSizeOverrideCustomWidth = global::l.c(0);

            RDPScreenSizeOverrideCustomHeight = global::l.c(0);
            FreeRDPCodecLevel = (FreeRDPCodecLevel)global::l.c(30);
            RDPOpenPromptCredentialHandleByHost = global::l.c(0) != 0;
            AMTDisplayMode = (ConnectionDisplayMode)global::l.c(4);
            AMTWebSecurityType = (IntelAMTWebSecurityType)global::l.c(4);
            AMTWebAuthMethodType = (IntelAMTAuthMethodType)global::l.c(4);
            AMTKVMDisplayMode = (ConnectionDisplayMode)global::l.c(4);
            AMTKVMVNCType = (VNCType)global::l.c(5);
            AMTKVMRedirectionType = (IntelAMTKVMRedirectionType)global::l.c(5);
            IntelAMTKVMRedirectionType = (IntelAMTKVMRedirectionType)global::l.c(5);
            NotificationExpiringDays = global::l.c(1187);

            NotificationExpiringPassportDays = global::l.c(1187);
            NotificationExpiringWarrantyDays = global::l.c(1187);
            NotificationExpiringSoftwareRenewalDays = global::l.c(1187);
            NotificationTodoDueDays = global::l.c(30);
            GroupDashboardDisplayMode = (GroupDashboardDisplayMode)global::l.c(5);
            GroupDashboardDisplayMax = global::l.c(1707);
            NetworkScanResolveIP = global::l.c(4) != 0;
            ServicesSearchTimeout = global::l.c(1296);
            TerminalFontSize = global::l.c(35);
            AgentConnectionTimeOut = global::l.c(1168);
            DuplicateEntrySuffix = global::k.a(59401);

            WakeOnLANBroadcastIPAddress = string.Empty;
            RemoveCarriageReturnsInDescriptionColumns = global::l.c(4) != 0;
            ScreenConnectVersion = (ScreenConnectVersion)global::l.c(5);
            CheckForUpdateType = (AutoUpdateType)global::l.c(0);
            Terminal = new TerminalOption();
            DefaultVNCSelectDisplayMode = (VNCSelectDisplayMode)global::l.c(3);
            Inventory = new InventoryOption();
            CopyOptionParameters = new ConnectionCopyParameters();
            LastPassIsDesktopMode = global::l.c(4) != 0;
            PromptForCredentialsOnEmptyPrivateVaultSearchResult = global::l.c(4) != 0;
            // Encrypts the check value under the default password, so a new instance starts in the
            // state IsUsingDefaultSafeApplicationPassword tests for; during deserialization a
            // stored SafeApplicationPasswordInfo then overwrites this value.
            SetSafeApplicationPassword(GetDefaultSafeApplicationPassword());

            RoboFormDevideId = string.Empty;
            SynchronizerAutomaticRefreshTimer = global::l.c(33);
            SynchronizerEnableExecution = global::l.c(4) != 0;
            DefaultAWSConsoleRegion = (AmazonRegionEndpoint)global::l.c(1169);
            TrueKeyDeviceToken = string.Empty;
            TrueKeyDeviceID = string.Empty;
            ShareUsageData = global::l.c(4) != 0;
            TwoFactorYubiKey = string.Empty;
            // The plain and encrypted forms of each two-factor secret both start empty.
            EncryptedTwoFactorYubiKey = string.Empty;
            TwoFactorGoogleAuthenticator = string.Empty;
            EncryptedTwoFactorGoogleAuthenticator = string.Empty;

            NewTwoFactorUpgrade = global::l.c(0) != 0;
            // This is the last assignment, so properties not named in this constructor keep
            // whatever ApplyDefaultValues or their type's default gives them.
            DisableResilientDatabaseConnectionHandling = global::l.c(4) != 0;
        }
    }
}
