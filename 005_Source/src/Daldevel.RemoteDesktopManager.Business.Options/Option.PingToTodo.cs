/*
 * Defines one part of the option set as public properties that XmlSerializer can store and reload.
 * Most members are auto-properties whose DefaultValue attribute matches their intended initial
 * value; the serializer leaves out a member whose value equals that attribute, but the attribute
 * does not assign the value itself. Collections are exposed twice: an XmlIgnore live list for the
 * UI and an array property that the serializer reads and writes, with each array setter replacing
 * the list's contents. Secrets and the registration token are stored only in encrypted form
 * through EncryptionManager using the key from GetEncryptionKey(), with plain-text views computed
 * on each access. A few getters derive or migrate values from other properties instead of
 * returning a stored field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
    {
        [DefaultValue(500)]
        public int PingContinuousWaitTime { get; set; }

        [DefaultValue(100)]
        public int PingTimeout { get; set; }

        [DefaultValue(true)]
        public bool PlayListConfirmationAtStartup { get; set; }

        [DefaultValue(5)]
        public int PortScanTimeout { get; set; }

        [DefaultValue("")]
        public string PowerShellInstallationPath { get; set; }

        [DefaultValue(1)]
        public int ProfilerLevel { get; set; }

        [DefaultValue(true)]
        public bool PromptForCredentialsOnEmptyPrivateVaultSearchResult { get; set; }

        [DefaultValue(false)]
        public bool PromptForOfflineAccess { get; set; }

        [DefaultValue("")]
        public string PSExecInstallationPath { get; set; }

        [DefaultValue("")]
        public string PuttyInstallationPath { get; set; }

        /// <summary>
        /// Live, bindable list kept out of XML; QuickConnectArray is the form that gets saved and
        /// loaded.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> QuickConnect
        {
            get { return quickConnect; }
        }

        public string[] QuickConnectArray
        {
            // Builds a fresh array on every read, so the serialized form is a snapshot of the live
            // list.
            get
            {
                var result = new List<string>();
                foreach (string item in QuickConnect)
                {
                    // Blank entries are dropped when saving. For example, a list of "srv1" and "
                    // " yields just "srv1". Kept entries are added untrimmed, so surrounding
                    // spaces survive the round trip.
                    if (!string.IsNullOrEmpty(StringUtils.NullToEmpty(item).Trim()))
                    {
                        result.Add(item);
                    }
                }

                return result.ToArray();
            }
            // Replaces rather than merges. The list is cleared first, so a null array leaves it
            // empty. Entries are not filtered here, so blanks from the input stay in the live list
            // until the next save drops them.
            set
            {
                quickConnect.Clear();
                if (value == null)
                {
                    return;
                }

                foreach (string item in value)
                {
                    quickConnect.Add(item);
                }
            }
        }

        [DefaultValue(10)]
        public int QuickConnectMaxItem { get; set; }

        [DefaultValue("Quick connect - ")]
        public string QuickConnectPrefix { get; set; }

        [DefaultValue(true)]
        public bool QuickConnectSorted { get; set; }

        [DefaultValue("RDP")]
        public string QuickConnectType { get; set; }

        [DefaultValue("")]
        public string RadminInstallationPath { get; set; }

        [DefaultValue("")]
        public string RDClientAdditionalParameters { get; set; }

        [DefaultValue("")]
        public string RDClientInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool RDMOAutomaticSignIn { get; set; }

        /// <summary>
        /// Plain-text view of RDMOSafePassword. It is excluded from XML so only the encrypted form
        /// is written to disk.
        /// </summary>
        [XmlIgnore]
        public string RDMOPassword
        {
            get
            {
                // An empty stored value short-circuits to an empty password without calling the
                // decryptor.
                if (string.IsNullOrEmpty(RDMOSafePassword))
                {
                    return string.Empty;
                }

                return EncryptionManager.DecryptBasic(RDMOSafePassword, GetEncryptionKey());
            }
            set
            {
                // Clearing the password stores an empty string instead of encrypting one, which
                // keeps the getter's empty check true.
                if (string.IsNullOrEmpty(value))
                {
                    RDMOSafePassword = string.Empty;
                    return;
                }

                RDMOSafePassword = EncryptionManager.EncryptBasic(value, GetEncryptionKey());
            }
        }

        /// <summary>
        /// Serialized ciphertext behind RDMOPassword. It is normally written through that property
        /// so that the same key is used for both directions.
        /// </summary>
        [DefaultValue("")]
        public string RDMOSafePassword { get; set; }

        [DefaultValue(true)]
        public bool RDMOSyncDataSources { get; set; }

        [DefaultValue("https://cloud.example")]
        public string RDMOUrl
        {
            // A null or empty backing value falls back to a fixed default address, so this getter
            // never returns an empty string. Assigning "" restores the default.
            get
            {
                if (string.IsNullOrEmpty(rdmoUrl))
                {
                    return "https://cloud.example";
                }

                return rdmoUrl;
            }
            set { rdmoUrl = value; }
        }

        [DefaultValue("")]
        public string RDMOUserName { get; set; }

        [DefaultValue("")]
        public string RDPApplicationPathOverride { get; set; }

        [DefaultValue(ConnectionDisplayMode.EmbeddedWindow)]
        public ConnectionDisplayMode RDPDisplayMode { get; set; }

        [DefaultValue(DisplayMonitor.Primary)]
        public DisplayMonitor RDPDisplayMonitor { get; set; }

        [DefaultValue(RDPLogOffMacroType.RDPlus)]
        public RDPLogOffMacroType RDPLogOffMacroType { get; set; }

        [DefaultValue(RDPLogOffMethod.Closesession)]
        public RDPLogOffMethod RDPLogOffMethod { get; set; }

        [DefaultValue(false)]
        public bool RDPLogOffWhenDisconnecting { get; set; }

        [DefaultValue(false)]
        public bool RDPOpenPromptCredentialHandleByHost { get; set; }

        [DefaultValue(true)]
        public bool RDPSmartSizingStreched { get; set; }

        [DefaultValue(RDPVersion.v80)]
        public RDPVersion RDPVersion { get; set; }

        [DefaultValue(false)]
        public bool ReconnectOnDoubleClick { get; set; }

        [DefaultValue(true)]
        public bool RefreshBeforeEdit { get; set; }

        [DefaultValue("")]
        public string RegistrationEmail { get; set; }

        [DefaultValue("")]
        public string RegistrationName { get; set; }

        [DefaultValue("")]
        public string RegistrationSerial { get; set; }

        /// <summary>
        /// Computed rather than stored. Reading it packages the current registration state, and
        /// assigning it pushes a saved value back into RegistrationManager, so the license travels
        /// with the rest of the options.
        /// </summary>
        [DefaultValue("")]
        public string Token
        {
            get
            {
                // The serial and license data source ID are read from RegistrationManager at the
                // moment of the read, so two reads can differ if registration changed in between.
                var token = new SerialToken
                {
                    Serial = RegistrationManager.Serial,
                    DataSourceID = RegistrationManager.LicenseDatasourceID
                };
                // The token is serialized to a string and then encrypted with the same key used
                // for the other secrets in this class.
                return EncryptionManager.EncryptBasic(SerializationUtils.SaveObjectToString(token), GetEncryptionKey());
            }
            set
            {
                // An empty incoming value is ignored, leaving the current registration untouched
                // instead of clearing it.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // The steps reverse the getter: decrypt, then deserialize into a SerialToken, then
                // copy both fields into the static registration state.
                value = EncryptionManager.DecryptBasic(value, GetEncryptionKey());
                SerialToken token = SerializationUtils.LoadObjectFromString<SerialToken>(value, true);
                RegistrationManager.Serial = token.Serial;
                RegistrationManager.LicenseDatasourceID = token.DataSourceID;
            }
        }

        [DefaultValue("")]
        public string RemoteAssistanceInstallationPath { get; set; }

        [DefaultValue(DateFilter.Past24Hours)]
        public DateFilter RemoteEventDateFilter { get; set; }

        [DefaultValue(RemoteEventLog.Application)]
        public RemoteEventLog RemoteEventLog { get; set; }

        [DefaultValue(RemoteEventType.None)]
        public RemoteEventType RemoteEventType { get; set; }

        [DefaultValue("")]
        public string RemoteToolsCustomProxyServerHost { get; set; }

        [DefaultValue(8999)]
        public int RemoteToolsCustomProxyServerPort { get; set; }

        [DefaultValue(RemoteCommandMode.OneTime)]
        public RemoteCommandMode RemoteToolsMode { get; set; }

        [DefaultValue(true)]
        public bool RemoveCarriageReturnsInDescriptionColumns { get; set; }

        [DefaultValue(true)]
        public bool ReOpenLastDatasource { get; set; }

        [DefaultValue(true)]
        public bool ResetFilterSettings { get; set; }

        [DefaultValue(true)]
        public bool ResetNavigationPaneLayout { get; set; }

        [DefaultValue(true)]
        public bool ResetQuickAccessToolBarLayout { get; set; }

        [DefaultValue(true)]
        public bool ResetTreeColumns { get; set; }

        [DefaultValue(true)]
        public bool ResetWindowsLayout { get; set; }

        [DefaultValue(true)]
        public bool RibbonExpanded { get; set; }

        [DefaultValue("")]
        public string RoboFormDevideId { get; set; }

        [DefaultValue("")]
        public string SafariInstallationPath { get; set; }

        public LogFilter[] SavedLogFilterArray
        {
            // Null filters are skipped on save, so the stored array holds only real entries.
            get
            {
                var result = new List<LogFilter>();
                foreach (LogFilter filter in SavedLogFilterList)
                {
                    if (filter != null)
                    {
                        result.Add(filter);
                    }
                }

                return result.ToArray();
            }
            // The list is cleared before the copy, so assigning null empties it. Unlike the
            // getter, this setter keeps null items from the input.
            set
            {
                savedLogFilterList.Clear();
                if (value == null)
                {
                    return;
                }

                foreach (LogFilter filter in value)
                {
                    savedLogFilterList.Add(filter);
                }
            }
        }

        /// <summary>
        /// Live list used at run time; SavedLogFilterArray is what gets serialized.
        /// </summary>
        [XmlIgnore]
        public List<LogFilter> SavedLogFilterList
        {
            get { return savedLogFilterList; }
        }

        [DefaultValue(ScreenConnectVersion.Version20xx)]
        public ScreenConnectVersion ScreenConnectVersion { get; set; }

        [DefaultValue(94)]
        public int ScreenshotJpegQuality { get; set; }

        [DefaultValue(SecretServerVersion.v63)]
        public SecretServerVersion SecretServerVersion
        {
            // Reading this property also performs a one-time migration. If the legacy-interface
            // flag is set, it is cleared and the version becomes Legacy. For example, with the
            // flag true and v63 stored, the first read returns Legacy and later reads keep
            // returning Legacy. Because a read changes both properties, the value set last wins
            // only if the flag is not raised again afterwards.
            get
            {
                if (UseSecretServerLegacyInterface)
                {
                    UseSecretServerLegacyInterface = false;
                    secretServerVersion = SecretServerVersion.Legacy;
                }

                return secretServerVersion;
            }
            set { secretServerVersion = value; }
        }

        [DefaultValue(ConnectionCategory.WindowsServer)]
        public ConnectionCategory SelectedNewEntryConnectionCategory { get; set; }

        [DefaultValue("")]
        public string SelectedNewEntryItem { get; set; }

        public ItemTypeEnum SelectedNewEntryNode { get; set; }

        [DefaultValue(WebBrowserApplication.WebBrowserControl)]
        public WebBrowserApplication ServerRemoteManagementWebBrowserApplication { get; set; }

        [DefaultValue(false)]
        public bool ServerRemoteManagementWebBrowserEmbedded { get; set; }

        [DefaultValue(1000)]
        public int ServicesSearchTimeout { get; set; }

        [DefaultValue(false)]
        public bool SessionPanelRightAligned { get; set; }

        public OptionSessionTool[] SessionTools
        {
            get { return sessionTools.ToArray(); }
            // The setter clears first and adds the values only when the array is neither null nor
            // empty, so either case leaves no tools.
            set
            {
                sessionTools.Clear();
                if (!ArrayUtils.IsNullOrEmpty(value))
                {
                    sessionTools.AddRange(value);
                }
            }
        }

        [DefaultValue(true)]
        public bool ShareUsageData { get; set; }

        [DefaultValue(ShortcutOverlayMode.Icon)]
        public ShortcutOverlayMode ShortcutOverlayMode { get; set; }

        /// <summary>
        /// Read-only and derived entirely from DebugLevel. It has no setter, so the serializer
        /// skips it and changing DebugLevel is the only way to change it.
        /// </summary>
        public bool ShowCommandLineParams
        {
            get { return DebugLevel == 8; }
        }

        [DefaultValue(true)]
        public bool ShowCredentialInTrayIcon { get; set; }

        [DefaultValue(false)]
        public bool ShowCredentialSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowDashboardSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowDeprecatedDataSource { get; set; }

        [DefaultValue(false)]
        public bool ShowDeprecatedEntry { get; set; }

        [DefaultValue(true)]
        public bool ShowFavoriteInConnectionList { get; set; }

        [DefaultValue(true)]
        public bool ShowFilterDialogOnDoubleClick { get; set; }

        [DefaultValue(true)]
        public bool ShowFooterSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowGroupDetails { get; set; }

        [DefaultValue(false)]
        public bool ShowGroupInTabTitle { get; set; }

        [DefaultValue(true)]
        public bool ShowGroupSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowHeaderSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowImageInTabPage { get; set; }

        [DefaultValue(false)]
        public bool ShowLiveSession { get; set; }

        [DefaultValue(false)]
        public bool ShowOnlyFavoriteInTrayIcon { get; set; }

        [DefaultValue(false)]
        public bool ShowRootLines { get; set; }

        [DefaultValue(true)]
        public bool ShowSessionSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowSplashscreen { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedGroupSectionBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedGroupSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowTabsOnUndockedWindows { get; set; }

        [DefaultValue(false)]
        public bool ShowTabTitleGroupInApplicationBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTabTitleInApplicationBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTopSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowTreeViewGroupLast { get; set; }

        [DefaultValue("")]
        public string SkypeInstallationPath { get; set; }

        [DefaultValue("")]
        public string SNMPInstallationPath { get; set; }

        [DefaultValue("")]
        public string SonicVPNClientInstallationPath { get; set; }

        [DefaultValue(0)]
        public int SplitterDistance { get; set; }

        [DefaultValue("")]
        public string StandardRegistrationDate { get; set; }

        [DefaultValue("")]
        public string StandardRegistrationEmail { get; set; }

        [DefaultValue("")]
        public string StandardRegistrationTag { get; set; }

        /// <summary>
        /// A boolean view over StartupFormState, which remains the value that actually decides the
        /// startup state.
        /// </summary>
        [DefaultValue(false)]
        public bool StartMinimized
        {
            get { return StartupFormState == StartupFormState.Minimized; }
            set
            {
                // Only true has an effect. Assigning false leaves StartupFormState unchanged, so a
                // Maximized state stays Maximized. To leave Minimized, set StartupFormState
                // directly.
                if (value)
                {
                    StartupFormState = StartupFormState.Minimized;
                }
            }
        }

        [DefaultValue(0)]
        public int StartupDelay { get; set; }

        [DefaultValue(StartupFormState.Normal)]
        public StartupFormState StartupFormState { get; set; }

        [DefaultValue(10)]
        public int SynchronizerAutomaticRefreshTimer { get; set; }

        [DefaultValue(true)]
        public bool SynchronizerEnableExecution { get; set; }

        [DefaultValue(false)]
        public bool SynchronizerForceAutomaticRefresh { get; set; }

        [DefaultValue(UIElementVisibility.ShowWhenDocked)]
        public UIElementVisibility TaskbarVisibility { get; set; }

        [DefaultValue("")]
        public string TeamViewerInstallationPath { get; set; }

        [DefaultValue(true)]
        public bool TeamViewerIsIDAutoFormated { get; set; }

        /// <summary>
        /// Plain-text view of TeamViewerManagerSafeDatabaseInfo. It uses the same empty
        /// short-circuit and the same key as RDMOPassword, and only the encrypted form is saved.
        /// </summary>
        [XmlIgnore]
        public string TeamViewerManagerDatabaseInfo
        {
            get
            {
                if (string.IsNullOrEmpty(TeamViewerManagerSafeDatabaseInfo))
                {
                    return string.Empty;
                }

                return EncryptionManager.DecryptBasic(TeamViewerManagerSafeDatabaseInfo, GetEncryptionKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    TeamViewerManagerSafeDatabaseInfo = string.Empty;
                    return;
                }

                TeamViewerManagerSafeDatabaseInfo = EncryptionManager.EncryptBasic(value, GetEncryptionKey());
            }
        }

        [DefaultValue(TeamViewerManagerDatabaseType.Local)]
        public TeamViewerManagerDatabaseType TeamViewerManagerDatabaseType { get; set; }

        [DefaultValue(false)]
        public bool TeamViewerManagerIgnoreExistingSession { get; set; }

        /// <summary>
        /// Serialized ciphertext behind TeamViewerManagerDatabaseInfo. Writing it directly bypasses
        /// encryption, so it must already hold encrypted text.
        /// </summary>
        [DefaultValue("")]
        public string TeamViewerManagerSafeDatabaseInfo { get; set; }

        /// <summary>
        /// Serialized form of Templates. Reading returns an array built from the live list.
        /// </summary>
        public Connection[] TemplateArray
        {
            get { return Templates.ToArray(); }
            set
            {
                // The existing templates are cleared before the new ones are added, so loading
                // replaces the list instead of appending to it.
                templates.Clear();
                templates.AddRange(value);
            }
        }

        /// <summary>
        /// Bindable template list excluded from XML; TemplateArray carries it through
        /// serialization.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<Connection> Templates
        {
            get { return templates; }
        }

        public TerminalOption Terminal { get; set; }

        [DefaultValue(13)]
        public int TerminalFontSize { get; set; }

        [DefaultValue("")]
        public string TightVNCInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool TodoGlobalAutoRefreshChecked { get; set; }

        [DefaultValue(2)]
        public int TodoRefreshDelay { get; set; }
    }
}
