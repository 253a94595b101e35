using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class UIResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new PropertyResourceManager(typeof(UIResources))); }
        }

        public static string FrmLoginProxyPassword_WizardTitle
        {
            get { return "Proxy password"; }
        }

        public static string FrmSelectRDPDrives_DevicesThatIPlugInLater
        {
            get { return "Devices that I plug in later"; }
        }

        public static string FrmSelectRDPDrives_DiskDrives
        {
            get { return "Disk drives"; }
        }

        public static string FrmSelectRDPDrives_PlugAndPlayDevices
        {
            get { return "Plug and play devices"; }
        }

        public static string LockSectionIntegratedItems
        {
            get { return "Integrated items"; }
        }

        public static string butCancel
        {
            get { return "Cancel"; }
        }

        public static string butConfigure
        {
            get { return "Configure"; }
        }

        public static string butContinue
        {
            get { return "Continue"; }
        }

        public static string butNo
        {
            get { return "No"; }
        }

        public static string butOk
        {
            get { return "OK"; }
        }

        public static string butYes
        {
            get { return "Yes"; }
        }

        public static string colDescription
        {
            get { return "Description"; }
        }

        public static string colName
        {
            get { return "Name"; }
        }

        public static string colSubscriptionType
        {
            get { return "Subscription type"; }
        }

        public static string gbBios
        {
            get { return "BIOS"; }
        }

        public static string gbCDRom
        {
            get { return "CD-ROM"; }
        }

        public static string gbDataSourceType
        {
            get { return "Data source type"; }
        }

        public static string gbFtpOverSsh
        {
            get { return "FTP over SSH"; }
        }

        public static string gbKeyboard
        {
            get { return "Keyboard"; }
        }

        public static string gbLocalAccounts
        {
            get { return "Local accounts"; }
        }

        public static string gbLocalDataSource
        {
            get { return "Local data source"; }
        }

        public static string gbLogicalDrives
        {
            get { return "Logical drives"; }
        }

        public static string gbMemory
        {
            get { return "Memory"; }
        }

        public static string gbMonitors
        {
            get { return "Monitors"; }
        }

        public static string gbMotherboard
        {
            get { return "Motherboard"; }
        }

        public static string gbNetworkAdapters
        {
            get { return "Network adapters"; }
        }

        public static string gbNewFingerprint
        {
            get { return "New fingerprint"; }
        }

        public static string gbOS
        {
            get { return "Operating system"; }
        }

        public static string gbOther
        {
            get { return "Other"; }
        }

        public static string gbPassword
        {
            get { return "Password"; }
        }

        public static string gbPointingDevice
        {
            get { return "Pointing device"; }
        }

        public static string gbPrinters
        {
            get { return "Printers"; }
        }

        public static string gbProcessor
        {
            get { return "Processor"; }
        }

        public static string gbSound
        {
            get { return "Sound"; }
        }

        public static string gbSshPassphrase
        {
            get { return "SSH passphrase"; }
        }

        public static string gbVideo
        {
            get { return "Video"; }
        }

        public static string lblAllowAttachments
        {
            get { return "Allow attachments"; }
        }

        public static string lblAllowConnectionsLogs
        {
            get { return "Allow connection logs"; }
        }

        public static string lblAllowOffline
        {
            get { return "Allow offline"; }
        }

        public static string lblAllowSharing
        {
            get { return "Allow sharing"; }
        }

        public static string lblApplication
        {
            get { return "Application"; }
        }

        public static string lblApplicationIsReady
        {
            get { return "The application is ready."; }
        }

        public static string lblAttachmentsSize
        {
            get { return "Attachments size"; }
        }

        public static string lblBackupConfigured
        {
            get { return "Backup configured"; }
        }

        public static string lblBadKey
        {
            get { return "Bad key"; }
        }

        public static string lblBasicSubscription
        {
            get { return "Basic subscription"; }
        }

        public static string lblCheckedOut
        {
            get { return "Checked out"; }
        }

        public static string lblCreationDate
        {
            get { return "Creation date"; }
        }

        public static string lblDaldevelOnlineDrive
        {
            get { return "Daldevel Online Drive"; }
        }

        public static string lblDataSourceConfig
        {
            get { return "Data source configuration"; }
        }

        public static string lblDataSourceID
        {
            get { return "Data source ID"; }
        }

        public static string lblDataSourceSettings
        {
            get { return "Data source settings"; }
        }

        public static string lblDatabase
        {
            get { return "Database"; }
        }

        public static string lblDatabaseID
        {
            get { return "Database ID"; }
        }

        public static string lblDayLowercase
        {
            get { return "day(s)"; }
        }

        public static string lblDecryptionErrorMaybeBadCipher
        {
            get { return "Decryption error, maybe a bad cipher"; }
        }

        public static string lblDecryptionErrorMaybeBadKey
        {
            get { return "Decryption error, maybe a bad key"; }
        }

        public static string lblDefault
        {
            get { return "Default"; }
        }

        public static string lblDefaultTemplate
        {
            get { return "Default template"; }
        }

        public static string lblDescription
        {
            get { return "Description"; }
        }

        public static string lblDetails
        {
            get { return "Details"; }
        }

        public static string lblDevice
        {
            get { return "Device"; }
        }

        public static string lblDotNetRunTimeLabel
        {
            get { return ".NET runtime: {0}"; }
        }

        public static string lblDownloadingXKbOfYKb
        {
            get { return "Downloading {0} KB of {1} KB..."; }
        }

        public static string lblEmployee
        {
            get { return "Employee"; }
        }

        public static string lblEnterPassword
        {
            get { return "Enter the password"; }
        }

        public static string lblEnterpriseSubscription
        {
            get { return "Enterprise subscription"; }
        }

        public static string lblEntriesCountLabel
        {
            get { return "entries"; }
        }

        public static string lblEntryCountLabel
        {
            get { return "entry"; }
        }

        public static string lblExpiration
        {
            get { return "Expiration"; }
        }

        public static string lblFeatureNotSupported
        {
            get { return "This feature is not supported."; }
        }

        public static string lblFixComments
        {
            get { return "Fix comments: "; }
        }

        public static string lblFixStatus
        {
            get { return "Fix status: "; }
        }

        public static string lblFolder
        {
            get { return "Folder"; }
        }

        public static string lblFreeSubscription
        {
            get { return "Free subscription"; }
        }

        public static string lblGoogleAuthenticatorCode
        {
            get { return "Google Authenticator code"; }
        }

        public static string lblGroupPolicySettings
        {
            get { return "Group policy settings"; }
        }

        public static string lblHelpLink
        {
            get { return "Help link: "; }
        }

        public static string lblHelpTelephone
        {
            get { return "Help telephone: "; }
        }

        public static string lblHost
        {
            get { return "Host"; }
        }

        public static string lblHourLowercase
        {
            get { return "hour(s)"; }
        }

        public static string lblInformationAbout
        {
            get { return "Information about: "; }
        }

        public static string lblInstallDate
        {
            get { return "Install date"; }
        }

        public static string lblInstallLocation
        {
            get { return "Install location: "; }
        }

        public static string lblInvalidKeySizeSpecified
        {
            get { return "Invalid key size specified"; }
        }

        public static string lblInvalidPassword
        {
            get { return "Invalid password"; }
        }

        public static string lblIsAdministrator
        {
            get { return "Is administrator"; }
        }

        public static string lblIsEnabled
        {
            get { return "Is enabled"; }
        }

        public static string lblIsOwner
        {
            get { return "Is owner"; }
        }

        public static string lblJump
        {
            get { return "Jump"; }
        }

        public static string lblLocalPackage
        {
            get { return "Local package: "; }
        }

        public static string lblLockedEdit
        {
            get { return "Locked for edit"; }
        }

        public static string lblLoginType
        {
            get { return "Login type"; }
        }

        public static string lblMinLowercase
        {
            get { return "min"; }
        }

        public static string lblModifiedOn
        {
            get { return "Modified on"; }
        }

        public static string lblName
        {
            get { return "Name"; }
        }

        public static string lblNo
        {
            get { return "No"; }
        }

        public static string lblOfflineMode
        {
            get { return "Offline mode"; }
        }

        public static string lblPassword
        {
            get { return "Password"; }
        }

        public static string lblPleaseDontSpecifyExecutableName
        {
            get { return "Please don't specify the executable name."; }
        }

        public static string lblPleaseEnterThePassword
        {
            get { return "Please enter the password"; }
        }

        public static string lblProfessionalSubscription
        {
            get { return "Professional subscription"; }
        }

        public static string lblPromptForCredentialsOfflineWarningDPS
        {
            get { return "The credentials of the Daldevel Server are required to use the data source in offline mode."; }
        }

        public static string lblPromptForCredentialsOfflineWarningDouble
        {
            get { return "The offline mode can't be used with {0} or {1} unless the credentials are prompted."; }
        }

        public static string lblPromptForCredentialsOfflineWarningSingle
        {
            get { return "The offline mode can't be used with {0} unless the credentials are prompted."; }
        }

        public static string lblPromptForPassword
        {
            get { return "(prompt for password)"; }
        }

        public static string lblPromptForUserName
        {
            get { return "(prompt for user name)"; }
        }

        public static string lblRegistrationCompany
        {
            get { return "Registration company: "; }
        }

        public static string lblRegistrationOwner
        {
            get { return "Registration owner: "; }
        }

        public static string lblRequiresPassword
        {
            get { return "Requires password"; }
        }

        public static string lblRunningSinceValue
        {
            get { return "Running since {0}"; }
        }

        public static string lblSKUNumber
        {
            get { return "SKU number: "; }
        }

        public static string lblSchema
        {
            get { return "Schema"; }
        }

        public static string lblSecLowercase
        {
            get { return "sec"; }
        }

        public static string lblSerial
        {
            get { return "Serial"; }
        }

        public static string lblServerUrl
        {
            get { return "Server URL"; }
        }

        public static string lblServicePackInEffect
        {
            get { return "Service pack in effect: "; }
        }

        public static string lblServiceType
        {
            get { return "Service type"; }
        }

        public static string lblSessions
        {
            get { return "Sessions"; }
        }

        public static string lblShares
        {
            get { return "Shares"; }
        }

        public static string lblShowProducts
        {
            get { return "Show &products"; }
        }

        public static string lblShowSystemInformation
        {
            get { return "System information"; }
        }

        public static string lblShowWindowsHotFixes
        {
            get { return "Show Windows &hotfixes"; }
        }

        public static string lblSubscription
        {
            get { return "Subscription"; }
        }

        public static string lblSystem
        {
            get { return "System"; }
        }

        public static string lblTags
        {
            get { return "Tags"; }
        }

        public static string lblTimeZone
        {
            get { return "Time zone"; }
        }

        public static string lblTrial
        {
            get { return "Trial"; }
        }

        public static string lblTwoFactor
        {
            get { return "Two-factor"; }
        }

        public static string lblUnableToFindApplication
        {
            get { return "Unable to find the application."; }
        }

        public static string lblUnableToFindApplicationWithDefaultConfiguration
        {
            get { return "Unable to find the application with the default configuration."; }
        }

        public static string lblUnknown
        {
            get { return "Unknown"; }
        }

        public static string lblUpdateInformation
        {
            get { return "Update information: "; }
        }

        public static string lblUserName
        {
            get { return "User name"; }
        }

        public static string lblUserSettings
        {
            get { return "User settings"; }
        }

        public static string lblUsers
        {
            get { return "Users"; }
        }

        public static string lblVault
        {
            get { return "Vault"; }
        }

        public static string lblVendor
        {
            get { return "Vendor"; }
        }

        public static string lblVersion
        {
            get { return "Version"; }
        }

        public static string lblWMIHelperGetRemoteSystemInformationHtmlDetails
        {
            get { return "Details"; }
        }

        public static string lblWebsite
        {
            get { return "Website"; }
        }

        public static string lblWindowsHotfixs
        {
            get { return "Windows hotfixes"; }
        }

        public static string lblXofYZ
        {
            get { return "{0} of {1} {2}"; }
        }

        public static string lblYes
        {
            get { return "Yes"; }
        }

        public static string mnuMyDataSourceInfo
        {
            get { return "My data source information"; }
        }
    }
}
