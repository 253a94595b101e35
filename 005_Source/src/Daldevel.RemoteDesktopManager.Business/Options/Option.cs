/*
 * Holds option settings as public properties that XmlSerializer can write and read. Lists exposed
 * as read-only properties are marked XmlIgnore and stored through array properties: the getter
 * copies the backing list, and the setter clears and refills the same list instance. DefaultValue
 * attributes give the value that XmlSerializer treats as the default, and it leaves out any
 * property whose current value equals it. The offline password is stored only in encrypted form in
 * OfflineSafePassword. OfflinePassword decrypts or encrypts that string with the key from
 * GetEncryptionKey on every access.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
	{
		/// <summary>
		/// XmlSerializer skips this list; its contents are written and read through
		/// ListViewColumnsArray instead.
		/// </summary>
		[XmlIgnore]
		public List<string> ListViewColumns
		{
			// Returns the stored list itself rather than a copy, so a caller that adds or removes
			// columns changes the saved option directly.
			get { return this.connectionColumns; }
		}

		/// <summary>
		/// Array form of the column list used for serialization. Reading it gives a new array, so
		/// changing that array does not touch the option; only assigning a whole array does.
		/// </summary>
		public string[] ListViewColumnsArray
		{
			get
			{
				return this.ListViewColumns.ToArray();
			}
			set  
			{
				// The list is cleared before refilling, so an assignment replaces the columns
				// instead of appending. For example, with columns [A, B], assigning [C] leaves
				// [C]. Assigning null leaves the list empty.
				this.ListViewColumns.Clear();
				if(value != null)
					this.ListViewColumns.AddRange(value);
			}
		}

        /// <summary>
        /// Exposes the refresh-token list as an array with the same copy-on-read and
        /// clear-then-refill rules as ListViewColumnsArray.
        /// </summary>
        public string[] LucidRefreshTokenArray
        {
            get
            {
                return this.lucidRefreshTokens.ToArray();
            }
            set
            {
                // Clearing first means a null assignment empties the tokens. Assigning [x] to a
                // list holding [y, z] leaves only [x].
                this.lucidRefreshTokens.Clear();
                if (value != null)
                    this.lucidRefreshTokens.AddRange(value);
            }
        }

		/// <summary>
		/// With DefaultValue true, XmlSerializer writes this flag only when it is false.
		/// </summary>
		[DefaultValue(true)]
		public bool FindRDPGatewayInWindowsVault { get; set; }
		[DefaultValue("")]
		public string FirefoxInstallationPath { get; set; }
		[DefaultValue(false)]
		public bool FocusListByDefault { get; set; }
		[DefaultValue(true)]
		public bool ForceFullReconnectWithRDPGateway { get; set; }
		/// <summary>
		/// This option has no fixed default. The serializer writes it only when its value differs
		/// from DefaultBoolean.Default.
		/// </summary>
		[DefaultValue(DefaultBoolean.Default)]
		public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }
		[DefaultValue(false)]
		public bool ForceShowSessionListAtStartup { get; set; }
		[DefaultValue(false)]
		public bool ForceUpdate { get; set; }
		[DefaultValue(ConnectionLogGridDateKind.CreateDateTime)]
		public ConnectionLogGridDateKind FreConnectionLogListGridDateKind { get; set; }
		[DefaultValue(true)]
		public bool FreDashBoardHorizontalSplitterCollapsed { get; set; }
		[DefaultValue(0)]
		public int FreDashBoardHorizontalSplitterDistance { get; set; }
		[DefaultValue(0)]
		public int FreDashBoardVerticalSplitterDistance { get; set; }
		[DefaultValue(FreeRDPCodecLevel.High)]
		public FreeRDPCodecLevel FreeRDPCodecLevel { get; set; }
		[DefaultValue(FreeRDPGatewayTransport.Auto)]
		public FreeRDPGatewayTransport FreeRDPGatewayTransport { get; set; }
		[DefaultValue("")]
		public string GoogleAuthenticatorAccountNameOverride { get; set; }
		[DefaultValue("")]
		public string GoogleChromeInstallationPath { get; set; }
		[DefaultValue(true)]
		public bool GrabInput { get; set; }
		[DefaultValue(AllConnectionView.List)]
		public AllConnectionView GroupConnectionView { get; set; }
		/// <summary>
		/// An int default works like the bool ones: the value is left out of the XML while it
		/// equals 250 and written once it differs.
		/// </summary>
		[DefaultValue(250)]
		public int GroupDashboardDisplayMax { get; set; }
		[DefaultValue(GroupDashboardDisplayMode.List)]
		public GroupDashboardDisplayMode GroupDashboardDisplayMode { get; set; }
		[DefaultValue(false)]
		public bool HideConnectionMacroScriptPanel { get; set; }
		[DefaultValue(false)]
		public bool HideDetailsPanel { get; set; }
		[DefaultValue(false)]
		public bool HideLastOpenedPlayListInPlayListManagement { get; set; }
		[DefaultValue(false)]
		public bool HideMdiOverflow { get; set; }
		[DefaultValue(false)]
		public bool HideVersionLabel { get; set; }
		[DefaultValue(false)]
		public bool HighlightActiveTab { get; set; }
		[DefaultValue("")]
		public string HpRGSInstallationPath { get; set; }
		[DefaultValue("")]
		public string HyperVInstallationPath { get; set; }
		[DefaultValue(false)]
		public bool IncludeAddressInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeCellInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeCityInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeCompanyInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeContactNameInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeContactReferenceInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeContactsInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeCountryInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeCredentialsInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeCustomerNumberInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeCustomInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeDataEntryInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeDescriptionInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeDocumentsInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeDomainInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeEmailInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiredEntryInReport { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiredPassportInReport { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiredSoftwareRenewalInReport { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiredWarrantyInReport { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiringEntryInReport { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiringPassportInReport { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiringSoftwareRenewalInReport { get; set; }
		[DefaultValue(true)]
		public bool IncludeExpiringWarrantyInReport { get; set; }
		[DefaultValue(false)]
		public bool IncludeFaxInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeGroupContentInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeGroupInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeHostInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeInformationDomainInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeInformationIPInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeInformationNotesInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeInformationSiteInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeKeywordInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeManufacturerInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeModelInformationInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeOnlyFavoriteOnlyInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludePhoneInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeSerialInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeServiceTagInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeSessionsInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeSessionToolsInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeShortcutsInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeStateInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeAlternateHostInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeStatusMessageInReport { get; set; }
		[DefaultValue(false)]
		public bool IncludeSubConnectionsInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeInformationVersionInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeSyncInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeTypeInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeUrlInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeUserNameInFilter { get; set; }
		[DefaultValue(true)]
		public bool IncludeVPNInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeWorkPhoneInFilter { get; set; }
		[DefaultValue(false)]
		public bool IncludeZipCodeInFilter { get; set; }
		[DefaultValue(false)]
		public bool InternalRDPCertificateVerification { get; set; }
		[DefaultValue(IntelAMTKVMRedirectionType.Legacy)]
		public IntelAMTKVMRedirectionType IntelAMTKVMRedirectionType { get; set; }
		/// <summary>
		/// Inventory has no DefaultValue, so XmlSerializer writes it as a nested element whenever
		/// it is non-null.
		/// </summary>
		public InventoryOption Inventory { get; set; }
		[DefaultValue(3)]
		public int IsOnlineVPNPacketCount { get; set; }
		[DefaultValue(JumpDisplayClue.None)]
		public JumpDisplayClue JumpDisplayClue { get; set; }
		[DefaultValue(60)]
		public int KeePassDelay { get; set; }
		[DefaultValue("")]
		public string KeePassInstallationPath { get; set; }
		[DefaultValue(false)]
		public bool LargeFont { get; set; }
		[DefaultValue("")]
		public string LastOpenedPlayList { get; set; }
		[DefaultValue(true)]
		public bool LastPassIsDesktopMode { get; set; }
		/// <summary>
		/// This flag has no DefaultValue attribute, unlike its neighbours, so its XML output does
		/// not depend on a declared default.
		/// </summary>
		public bool LoadCredentialsInSessions { get; set; }
		[DefaultValue(true)]
		public bool LoadSessionToolInSessions { get; set; }
		[DefaultValue(true)]
		public bool LoadSubConnectionInTreeView { get; set; }
		[DefaultValue(DateFilter.All)]
		public DateFilter LocalLogDateFilter { get; set; }
		[DefaultValue(true)]
		public bool LocalLogDateUsed { get; set; }
		[DefaultValue(false)]
		public bool LocalLogErrorSilentUsed { get; set; }
		[DefaultValue(false)]
		public bool LocalLogErrorUsed { get; set; }
		[DefaultValue(false)]
		public bool LocalLogFatalErrorUsed { get; set; }
		[DefaultValue(false)]
		public bool LocalLogInfoUsed { get; set; }
		[DefaultValue("")]
		public string LocalLogMessage { get; set; }
		[DefaultValue(false)]
		public bool LocalLogMessageUsed { get; set; }
		[DefaultValue(LocalLogRecordType.LocalLogRecord)]
		public LocalLogRecordType LocalLogRecord { get; set; }
		[DefaultValue("")]
		public string LocalLogVersion { get; set; }
		[DefaultValue(false)]
		public bool LocalLogVersionUsed { get; set; }
		[DefaultValue(LogConnectionType.ClientOnly)]
		public LogConnectionType LogConnection { get; set; }
		[DefaultValue(true)]
		public bool LogGlobalAllRepositories { get; set; }
		[DefaultValue(DateFilter.All)]
		public DateFilter LogGlobalDateFilter { get; set; }
		[DefaultValue(ConnectionLogGridDateKind.CreateDateTime)]
		public ConnectionLogGridDateKind LogGlobalDateKind { get; set; }
		[DefaultValue(true)]
		public bool LogGlobalDateUsed { get; set; }
		[DefaultValue("")]
		public string LogGlobalGroupName { get; set; }
		[DefaultValue("")]
		public string LogGlobalMachineName { get; set; }
		[DefaultValue("")]
		public string LogGlobalMessage { get; set; }
		[DefaultValue("")]
		public string LogGlobalOnCloseComments { get; set; }
		[DefaultValue("")]
		public string LogGlobalOnOpenComments { get; set; }
		[DefaultValue("")]
		public string LogGlobalUserName { get; set; }
		[DefaultValue(400)]
		public int LogMeInProcessTime { get; set; }
		[DefaultValue(10)]
		public int LogMessageFilterMaxItem { get; set; }
		/// <summary>
		/// XmlSerializer skips this bindable list; the filters are persisted through
		/// LogMessageFiltersArray.
		/// </summary>
		[XmlIgnore]
		public SortableBindingList<string> LogMessageFilters 
		{
			// Returns the live list, so UI bound to it edits the stored filters directly.
			get { return this.logMessageFilters; }
		}
		
		/// <summary>
		/// The getter filters entries while the setter does not, so reading the array back can give
		/// fewer items than were assigned.
		/// </summary>
		public string[] LogMessageFiltersArray
		{
			get
			{
				var currentItem = new List<string>();
				foreach (var t in this.LogMessageFilters)
				{
					// An entry is kept only if it is non-empty after trimming, but the kept entry
					// is stored untrimmed. For example, [" a ", "  ", "b"] becomes [" a ", "b"],
					// so blank rows are dropped when saving.
					if (!string.IsNullOrEmpty(t.NullToEmpty().Trim()))
						currentItem.Add(t);
				}
				return currentItem.ToArray();
			}
			set
			{
				// Clearing first makes a load replace the current filters. A null assignment
				// returns early and leaves the list empty.
				this.logMessageFilters.Clear();
				if (value == null)
					return;
				for (int i = 0; i < value.Length; i++)
				{
					var t = value[i];
					// Entries are added as given, including blank ones; these are removed only on
					// the next read of the array.
					this.logMessageFilters.Add(t);
				}
			}
		}
		
		[DefaultValue(0)]
		public int MainFormMinimalHeight { get; set; }
		[DefaultValue(0)]
		public int MainFormMinimalWidth { get; set; }
		[DefaultValue(false)]
		public bool MinimizeOnClose { get; set; }
		[DefaultValue(false)]
		public bool MinimizeOnOpenExternal { get; set; }
		[DefaultValue(AllConnectionView.Group)]
		public AllConnectionView MRUConnectionView { get; set; }
		[DefaultValue(10)]
		public int MRUMaxItem { get; set; }
		[DefaultValue(10)]
		public int MRUPasswordPatternMaxItem { get; set; }
		[DefaultValue(true)]
		public bool MultiOpenConnectionWarning { get; set; }
		[DefaultValue(1)]
		public int MultiOpenConnectionWarningCount { get; set; }
		[DefaultValue(false)]
		public bool NetworkScanEditImported { get; set; }
		[DefaultValue(true)]
		public bool NetworkScanResolveIP { get; set; }
		[DefaultValue(30)]
		public int NotificationExpiringDays { get; set; }
		[DefaultValue(30)]
		public int NotificationExpiringPassportDays { get; set; }
		[DefaultValue(30)]
		public int NotificationExpiringSoftwareRenewalDays { get; set; }
		[DefaultValue(30)]
		public int NotificationExpiringWarrantyDays { get; set; }
		[DefaultValue(7)]
		public int NotificationTodoDueDays { get; set; }
		[DefaultValue(OfflineEngineType.Automatic)]
		public OfflineEngineType OfflineEngineType { get; set; }
		[DefaultValue(false)]
		public bool NewTwoFactorUpgrade { get; set; }
		[DefaultValue(false)]
		public bool OfflineNtfsEncryption { get; set; }

		/// <summary>
		/// XmlIgnore keeps the plain password out of the XML; only the encrypted
		/// OfflineSafePassword is serialized.
		/// </summary>
		[XmlIgnore]
		public SecureString OfflinePassword
		{
			get
			{
				// An empty stored value returns an empty SecureString without calling
				// DecryptBasic. Because of this, an empty string is never passed to decryption.
				if (string.IsNullOrEmpty(this.OfflineSafePassword))
					return "".ToSecureString();
				// Each read decrypts the stored text again and builds a new SecureString. The
				// result depends on GetEncryptionKey returning the same key that was used to
				// encrypt.
				return EncryptionManager.DecryptBasic(this.OfflineSafePassword, this.GetEncryptionKey()).ToSecureString();
			}
			set
			{
				// An empty password is stored as an empty string rather than encrypted, so the
				// getter's empty shortcut applies when it is read back. The SecureString is
				// converted to a plain string once for this check and again for encryption.
				if (string.IsNullOrEmpty(value.FromSecureString()))
					this.OfflineSafePassword = string.Empty;
				else
					this.OfflineSafePassword = EncryptionManager.EncryptBasic(value.FromSecureString(), this.GetEncryptionKey());
			}
		}
		/// <summary>
		/// Holds the ciphertext written by OfflinePassword. Changing it directly bypasses
		/// encryption, so a value set here must already be in the form DecryptBasic expects.
		/// </summary>
		[DefaultValue("")]
		public string OfflineSafePassword { get; set; }

		[DefaultValue(OfflineSecurity.Weak)]
		public OfflineSecurity OfflineSecurity { get; set; }
		[DefaultValue(false)]
		public bool OldUI { get; set; }
		[DefaultValue(10000)]
		public int OpenedConnectionAutoRefreshInterval { get; set; }
		[DefaultValue(OpenedConnectionSource.ExternalCall)]
		public OpenedConnectionSource OpenedConnectionSource { get; set; }
		[DefaultValue(AllConnectionView.Recent)]
		public AllConnectionView OpenedConnectionView { get; set; }
		[DefaultValue(true)]
		public bool OpenSessionShortcutSilent { get; set; }
		[DefaultValue("")]
		public string OptionMigrationVersion { get; set; }
		/// <summary>
		/// Unlike the array properties, this setter replaces the list reference. Any code still
		/// holding the old list no longer sees the option's contents, and null can be stored.
		/// </summary>
		public List<PasswordConfiguration> PasswordConfigurationTemplates
		{
			get { return this.passwordConfigurationTemplates; }
			set { this.passwordConfigurationTemplates = value; }
		}
		/// <summary>
		/// The setter stores the given object itself rather than a copy, so later changes to it
		/// through either reference affect the saved generator settings.
		/// </summary>
		public PasswordConfiguration PasswordGenerator
		{
			get { return this.passwordGenerator; }
			set { this.passwordGenerator = value; }
		}
		[DefaultValue("")]
		public string PasswordVaultManagerInstallationPath { get; set; }
		[DefaultValue("")]
		public string PCAnywhereInstallationPath { get; set; }
		[DefaultValue("")]
		public string PCAnywherePath { get; set; }
		[DefaultValue(false)]
		public bool PersonalApplyFilter { get; set; }
		[DefaultValue(AllConnectionView.Recent)]
		public AllConnectionView PersonalConnectionView { get; set; }
		[DefaultValue(PingConnectionMethod.Icmp)]
		public PingConnectionMethod PingConnectionMethod { get; set; }
		[DefaultValue(PingConnectionMode.Send)]
		public PingConnectionMode PingConnectionMode { get; set; }
		[DefaultValue(false)]
		public bool PingContinuousUndocked { get; set; }
	}
}
