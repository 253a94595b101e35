/*
 * Holds application settings as one partial class, and nearly every member is a property that
 * XmlSerializer reads and writes. Each [DefaultValue] attribute only tells the serializer to skip
 * writing a value equal to it; it does not set the property's starting value. The collection
 * properties keep private backing lists, expose array copies, and have setters that clear and
 * refill those lists, so a deserialized array replaces the contents instead of adding to them.
 * DaldevelAccountApplicationPassword is never written itself: it converts between plain text and
 * the stored string in SafeDaldevelAccountApplicationPassword. Which form it uses is decided by
 * the global OptionManager.Options, not by this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Newtonsoft.Json;
namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// The getter returns a new array each time, so editing that array does not change the
        /// settings; only assigning the whole array through the setter does.
        /// </summary>
        public OptionGlobalAddOnSettings[] AddOnGlobalSettings
        {
            get { return this.addOnGlobalSettings.ToArray(); }
            set
            {
                // Clearing first makes an assignment replace the list; a null or empty array
                // leaves the list empty rather than keeping the old entries.
                this.addOnGlobalSettings.Clear();
                if (!ArrayUtils.IsNullOrEmpty(value))
                {
                    this.addOnGlobalSettings.AddRange(value);
                }
            }
        }

        /// <summary>
        /// This property and the others like it only carry a serialization default; when the value
        /// equals 15 the serializer omits the element, and reading a file without it leaves
        /// whatever value the instance already had.
        /// </summary>
        [DefaultValue(15)]
        public int AgentConnectionTimeOut { get; set; }

        [DefaultValue(true)]
        public bool AllowEmptyRDPPassword { get; set; }

        /// <summary>
        /// Marked as an XML attribute, so it is written on the root element rather than as a child
        /// element like the other settings.
        /// </summary>
        [XmlAttributeAttribute]
        [DefaultValue(false)]
        public bool AllowMultiInstance { get; set; }

        [DefaultValue(false)]
        public bool AllowMultipleConnectionPerSession { get; set; }

        [DefaultValue(false)]
        public bool AllowNonUpgradedDataSource { get; set; }

        /// <summary>
        /// With no [DefaultValue], this and AllowTabUndocking are written to the file whatever
        /// their value.
        /// </summary>
        public bool AllowTabArrangement { get; set; }

        public bool AllowTabUndocking { get; set; }

        [DefaultValue(false)]
        public bool AllowTreeViewcolumnSorting { get; set; }

        [DefaultValue(false)]
        public bool AlwaysOnTop { get; set; }

        [DefaultValue(false)]
        public bool AlwaysRestoreWhenOpeningExternal { get; set; }

        [DefaultValue(false)]
        public bool AlwaysShowGoOfflineButton { get; set; }

		[DefaultValue(ConnectionDisplayMode.Embedded)]
		public ConnectionDisplayMode AMTDisplayMode { get; set; }

		[DefaultValue(ConnectionDisplayMode.Embedded)]
		public ConnectionDisplayMode AMTKVMDisplayMode { get; set; }

		[DefaultValue(IntelAMTKVMRedirectionType.VNC)]
		public IntelAMTKVMRedirectionType AMTKVMRedirectionType { get; set; }

		[DefaultValue(VNCType.Flexvdi)]
		public VNCType AMTKVMVNCType { get; set; }

		[DefaultValue(IntelAMTAuthMethodType.DIGEST)]
		public IntelAMTAuthMethodType AMTWebAuthMethodType { get; set; }

		[DefaultValue(IntelAMTWebSecurityType.ALLOW)]
		public IntelAMTWebSecurityType AMTWebSecurityType { get; set; }
		
		[DefaultValue(true)]
		public bool AppActivateAutoFocus { get; set; }

        [DefaultValue("")]
        public string ApplicationLogPath { get; set; }

        [DefaultValue("")]
        public string ApplicationNameOverride { get; set; }

        /// <summary>
        /// XmlIgnore keeps the SecureString out of the settings file entirely; it only lives in
        /// memory.
        /// </summary>
        [DefaultValue(null)]
        [XmlIgnoreAttribute]
        public SecureString ApplicationPassword { get; set; }

        /// <summary>
        /// Plain-text view of the account password, computed on every get and stored on every set
        /// through SafeDaldevelAccountApplicationPassword, which is the only form that gets
        /// serialized.
        /// </summary>
        [XmlIgnoreAttribute]
        public string DaldevelAccountApplicationPassword
        {
            get
            {
                // An empty or whitespace stored value short-circuits to an empty string, so
                // nothing is decoded or decrypted.
                if (string.IsNullOrWhiteSpace(this.SafeDaldevelAccountApplicationPassword))
                {
                    return string.Empty;
                }
                string value = string.Empty;
                // The mode comes from the global options object, so on any Option instance other
                // than OptionManager.Options the instance's own ApplicationPasswordEncrypt is
                // ignored. When encryption is off, the stored text is Base64 of the password's
                // UTF-8 bytes.
                if (!OptionManager.Options.ApplicationPasswordEncrypt)
                {
                    value = Encoding.UTF8.GetString(this.SafeDaldevelAccountApplicationPassword.DecodeBase64());
                }
                else if (OptionManager.Options.EncryptionInfo != null)
                {
                    try
                    {
                        // Decrypts with the master key and the algorithm identifier from
                        // OptionManager.OptionConstants; if encryption is on but EncryptionInfo is
                        // null, this branch is skipped and the getter returns an empty string.
                        value = Cryptography.Managed.DecryptWithKeyAsString(this.SafeDaldevelAccountApplicationPassword, AdvancedEncryptionManager.Masterkey, OptionManager.OptionConstants.MasterkeyAlgorithmIdentifier);
                    }
                    catch (Exception e)
                    {
                        // A decryption failure is only logged at debug level, and the getter
                        // returns an empty string instead of throwing.
                        LogManager.LogDebug(e);
                    }
                }
                return value;
            }
            set
            {
                // Null or empty clears the stored value; a whitespace-only password is still
                // encoded or encrypted, though the getter will later read that stored form back as
                // empty only if the stored text itself is blank.
                if (string.IsNullOrEmpty(value))
                {
                    this.SafeDaldevelAccountApplicationPassword = string.Empty;
                }
                else if (!OptionManager.Options.ApplicationPasswordEncrypt)
                {
                    // Mirrors the getter's unencrypted branch: UTF-8 bytes, then Base64, so the
                    // two must stay in step for a value to round-trip.
                    this.SafeDaldevelAccountApplicationPassword = Encoding.UTF8.GetBytes(value).EncodeBase64();
                }
                else if (OptionManager.Options.EncryptionInfo != null)
                {
                    try
                    {
                        // Encrypts with CipherVersion.CBC_256 and the master key. If encryption is
                        // on but EncryptionInfo is null, or this call throws, the stored value
                        // keeps its previous content.
                        this.SafeDaldevelAccountApplicationPassword = Cryptography.Managed.EncryptWithKeyAsString(value, AdvancedEncryptionManager.Masterkey, CipherVersion.CBC_256);
                    }
                    catch (Exception e)
                    {
                        LogManager.LogDebug(e);
                    }
                }
            } 
        }


        /// <summary>
        /// Serialized form of the account password, either Base64 text or ciphertext depending on
        /// ApplicationPasswordEncrypt at the time it was written.
        /// </summary>
        [DefaultValue("")]
        public string SafeDaldevelAccountApplicationPassword { get; set; }

        [DefaultValue("")]
        public string DaldevelAccountUsername { get; set; }

        [DefaultValue(false)]
        public bool ApplicationPasswordEncrypt { get; set; }

		[DefaultValue(AllConnectionView.CollectionAndFolders)]
		public AllConnectionView ApplicationToolConnectionView { get; set; }

		[DefaultValue(AllConnectionView.ThisFolder)]
		public AllConnectionView AttachmentListView { get; set; }

		[DefaultValue(true)]
		public bool AutoCloseTabOnDisconnect { get; set; }

		[DefaultValue(true)]
		public bool AutoFocusDashboard { get; set; }

		[DefaultValue(true)]
		public bool AutoFocusItemOnTabSelect { get; set; }

		[DefaultValue(true)]
		public bool AutoFocusTabOnItemSelect { get; set; }

        [DefaultValue("")]
        public string AutoHotKeyInstallationPath { get; set; }

        [DefaultValue("")]
        public string AutoIt3InstallationPath { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnIdle { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnMinimize { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnStandby { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnWindowsLock { get; set; }

        /// <summary>
        /// Reads of values below 1 fall back to 5, so the serializer, which reads through the
        /// getter, writes nothing for a stored 0.
        /// </summary>
        [DefaultValue(5)]
        public int AutoLockTimeOut
        {
            // Example: a stored 0 or -3 reads as 5, while a stored 10 reads as 10; the setter
            // keeps the raw value, so the field can hold a number the getter never returns.
            get { return this.autoLockTimeOut < 1 ? 5 : this.autoLockTimeOut; }
            set { this.autoLockTimeOut = value; }
        }

        [DefaultValue(false)]
        public bool AutomaticallyOpenFileLocationAfterSessionRecording { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshAwsVirtualMachines { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshHyperVVirtualMachines { get; set; }

        [DefaultValue(60)]
        public int AutoRefreshStateInterval { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshTerminalSessions { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshTodo { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshVMwareHostSystem { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshXenServerVirtualMachines { get; set; }

        [DefaultValue("")]
        public string AutoUpdateSuffix { get; set; }

        [DefaultValue(1)]
        public int BatchOpenWaitInterval { get; set; }

        [DefaultValue(true)]
        public bool BroadcastCopyMessage { get; set; }

        [DefaultValue(false)]
        public bool CaseSensitiveFilter { get; set; }

        [DefaultValue(true)]
        public bool CheckForServerAvailability { get; set; }

        [DefaultValue(true)]
        public bool CheckForUpdateAtStartup { get; set; }

        [DefaultValue(false)]
        public bool CheckForUpdateIncludeBeta { get; set; }

        [DefaultValue(AutoUpdateType.UpdateCheck)]
        public AutoUpdateType CheckForUpdateType { get; set; }

        [DefaultValue("")]
        public string CheckForUpdateVersionToSkip { get; set; }

        [DefaultValue(true)]
        public bool CheckOpenedConnectionOnClose { get; set; }

        [DefaultValue("")]
        public string CiscoVPNClientInstallationPath { get; set; }

        [DefaultValue("")]
        public string CitrixInstallationPath { get; set; }

        [DefaultValue(10)]
        public int ClearClipboardDelay { get; set; }

        [DefaultValue(false)]
        public bool ClearFilterOnOpenConnection { get; set; }

        [DefaultValue(false)]
        public bool ClearQuickConnectOnExit { get; set; }

        [DefaultValue(false)]
        public bool CollapseOnClearFilter { get; set; }

        [DefaultValue(false)]
        public bool CollapseOnClose { get; set; }

        [DefaultValue(false)]
        public bool CollapseOnOpenEmbedded { get; set; }

        [DefaultValue(false)]
        public bool CollapseRoot { get; set; }

        [DefaultValue(850)]
        public int CommandLineCodePage { get; set; }

        [DefaultValue(false)]
        public bool CompatibleConsoleMode { get; set; }

        [DefaultValue(true)]
        public bool ConfirmExit { get; set; }

		[DefaultValue(ConnectionConstructorType.CoreXmlSerializer)]
		public ConnectionConstructorType ConnectionConstructorType
		{
			get => this.connectionConstructorType;
			set
			{
				this.connectionConstructorType = value;
				// Assigning also updates the static Connection.ConnectionConstructorType, so
				// loading or changing this setting takes effect for all connections at once.
				Connection.ConnectionConstructorType = value;
			}
		}

		[DefaultValue(ConnectionDetailMode.Simple)]
		public ConnectionDetailMode ConnectionDetailMode { get; set; }

        /// <summary>
        /// Returns a copy; assigning null clears the selection, and any other array replaces it in
        /// order.
        /// </summary>
        public string[] ConnectionStatusReportSelectedStatusIDs
        {
            get { return this.connectionStatusReportSelectedStatusIDs.ToArray(); }
            set
            {
                this.connectionStatusReportSelectedStatusIDs.Clear();
                if (value == null)
                {
                    return;
                }

                this.connectionStatusReportSelectedStatusIDs.AddRange(value);
            }
        }

		[DefaultValue(AllConnectionView.CollectionAndFolders)]
		public AllConnectionView ConnectionView { get; set; }

        public ConnectionCopyParameters CopyOptionParameters { get; set; }

        [DefaultValue(false)]
        public bool CopyOptionResolveVariables { get; set; }

        public DateTime CreationDate { get; set; }

        [DefaultValue("en-US")]
        public string CurrentLanguage { get; set; }

        /// <summary>
        /// On assignment, entries whose Path is null or empty are dropped. Example: three entries
        /// where the middle Path is "" leave a list of two, so the getter can return fewer items
        /// than were set.
        /// </summary>
        public CustomInstallationPath[] CustomInstallationPathArray
        {
            get { return this.customInstallationPathList.ToArray(); }
            set
            {
                this.customInstallationPathList.Clear();
                if (value == null)
                {
                    return;
                }

                for (int index = 0; index < value.Length; index += 1)
                {
                    CustomInstallationPath customInstallationPath = value[index];

                    if (string.IsNullOrEmpty(customInstallationPath.Path))
                    {
                        continue;
                    }

                    this.customInstallationPathList.Add(customInstallationPath);
                }
            }
        }

        /// <summary>
        /// Exposes the live backing list, not a copy, so callers can change installation paths
        /// directly; it is excluded from XML because the array property above already writes the
        /// same data.
        /// </summary>
        [XmlIgnoreAttribute]
        public List<CustomInstallationPath> CustomInstallationPathList
        {
            get { return this.customInstallationPathList; }
        }

        [DefaultValue("")]
        public string CustomSettings { get; set; }

        [DefaultValue("")]
        public string DamewareInstallationPath { get; set; }

        /// <summary>
        /// The live binding list of data sources; it is excluded from XML so data sources are
        /// serialized once, through DataSources.
        /// </summary>
        [XmlIgnoreAttribute]
        public SortableBindingList<BaseConnectionDataSource> DataSourceList
        {
            get { return this.dataSourceList; }
        }

		[DefaultValue(DataSourceLocation.ApplicationRoot)]
		public DataSourceLocation DataSourceLocation { get; set; }

        /// <summary>
        /// Each concrete data source type must be listed here for XmlSerializer to write and read
        /// it through the base-type array; a subclass not listed cannot be serialized through this
        /// property.
        /// </summary>
        [XmlArrayItemAttribute(typeof (MariaDBConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (MySQLConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (SQLServerConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (XmlConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (S3ConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (RDMOConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (DaldevelOnlineDriveConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (FtpConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (SFTPConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (DropBoxConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (RDMSConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (GoogleDriveConnectionDataSource))]
        [XmlArrayItemAttribute(typeof (WebDavConnectionDataSource))]
        public BaseConnectionDataSource[] DataSources
        {
            // Copies into a new list before converting, so the returned array is detached from the
            // binding list.
            get { return new List<BaseConnectionDataSource>(this.dataSourceList).ToArray(); }
            set
            {
                // Replaces the list contents one item at a time, then sorts them, so the order
                // stored in the file is not kept.
                this.dataSourceList.Clear();
                for (int index = 0; index < value.Length; index += 1)
                {
                    BaseConnectionDataSource baseConnectionDataSource = value[index];
                    this.dataSourceList.Add(baseConnectionDataSource);
                }

                // Sorted by Name with current-culture comparison. Example: "beta", "Alpha" load as
                // "Alpha", "beta", so the order can vary with the user's culture.
                dataSourceList.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.CurrentCulture));
            }
        }

        /// <summary>
        /// Has no [DefaultValue], so any non-null value is always written.
        /// </summary>
        public string DBConnectionFileName { get; set; }


        [DefaultValue(0)]
        public int DebugLevel { get; set; }

        [DefaultValue(AmazonRegionEndpoint.USEast1)]
        public AmazonRegionEndpoint DefaultAWSConsoleRegion { get; set; }

        [DefaultValue("localhost")]
        public string DefaultCertificateCommonName { get; set; }

        [DefaultValue(CertificateKeySize.Key4096)]
        public CertificateKeySize DefaultCertificateKeySize { get; set; }

		[DefaultValue(CredentialEntryAction.UseDefaultEncryption)]
		public CredentialEntryAction DefaultCredentialEntryAction { get; set; }

		[DefaultValue(DataEntryAction.Simple)]
		public DataEntryAction DefaultDataEntryAction { get; set; }

		[DefaultValue(ConnectionDisplayMode.AttachedToWallpaper)]
		public ConnectionDisplayMode DefaultDataEntryDisplayMode { get; set; }

		[DefaultValue(DisplayMonitor.PreferedMonitor)]
		public DisplayMonitor DefaultDisplayMonitor { get; set; }

		[DefaultValue(FtpApplication.RemoteDesktop)]
		public FtpApplication DefaultFtpApplication { get; set; }

		[DefaultValue(GroupEntryAction.UseDefaultEncryption)]
		public GroupEntryAction DefaultGroupEntryAction { get; set; }

		[DefaultValue(WebBrowserApplication.DefaultWebBrowser)]
		public WebBrowserApplication DefaultLogMeInApplication { get; set; }

        [DefaultValue("")]
        public string DefaultMailToBody { get; set; }

        [DefaultValue("")]
        public string DefaultMailToSubject { get; set; }

        [DefaultValue("")]
        public string DefaultMD5Hash { get; set; }

        [DefaultValue(true)]
        public bool DefaultOpenEmbedded { get; set; }

        [DefaultValue("")]
        public string DefaultPlayList { get; set; }

        /// <summary>
        /// Has no [DefaultValue], so a non-null proxy object is always serialized in full.
        /// </summary>
        public ProxySettings DefaultProxy { get; set; }

		[DefaultValue(PuttyApplication.Plink)]
		public PuttyApplication DefaultPuttyApplication { get; set; }

		[DefaultValue(RDPClientSpec.Auto)]
		public RDPClientSpec DefaultRDPClientSpec { get; set; }

        [DefaultValue("")]
        public string DefaultSaveAsDocumentPath { get; set; }

        [DefaultValue("")]
        public string DefaultScreenShotFolder { get; set; }

		[DefaultValue(VNCType.VNCViewer)]
		public VNCType DefaultVNCApplication { get; set; }

		[DefaultValue(VNCSelectDisplayMode.Embedded)]
		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode { get; set; }

		[DefaultValue(WebBrowserApplication.DefaultWebBrowser)]
		public WebBrowserApplication DefaultWebBrowserApplication { get; set; }

        /// <summary>
        /// Unlike the array properties, the getter returns the live list, so callers can add or
        /// remove entries without going through the setter; the setter copies the given items into
        /// that same list instance.
        /// </summary>
        public List<string> DeleteOnStartUp
        {
            get { return this.deleteOnStartUp; }
            set
            {
                this.deleteOnStartUp.Clear();
                this.deleteOnStartUp.AddRange(value);
            }
        }

        [DefaultValue(300)]
        public int DetailsRefreshDelay { get; set; }

        [DefaultValue(false)]
        public bool DisableAnalytics { get; set; }

        [DefaultValue(false)]
        public bool DisableAutoUpdate { get; set; }

        [DefaultValue(false)]
        public bool DisableBackgroundRefresh { get; set; }

        [DefaultValue(false)]
        public bool DisableCustomImages { get; set; }

        [DefaultValue(false)]
        public bool DisableDragAndDrop { get; set; }

        [DefaultValue(false)]
        public bool DisableEmbeddedRDPErrorMessage { get; set; }

        [DefaultValue(false)]
        public bool DisableEscapeCloseHotKey { get; set; }
    }
}
