using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class MsgResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new PropertyResourceManager(typeof(MsgResources))); }
        }

        public static string ADatabaseUpgradeIsRequiredConnectTo
        {
            get { return "A database upgrade is required. Connect to the data source with Remote Desktop Manager for Windows to upgrade it.\r\n\r\n"; }
        }

        public static string ASqlServerLoginExistsForThisUserDoWantTodeleteSqlLoginX
        {
            get { return "A SQL Server login exists for this user. Do you want to delete the SQL login {0}?"; }
        }

        public static string AccessDeniedMakeSureYourHostAndMasterKeyAreValid
        {
            get { return "Access denied. Make sure your host and master key are valid."; }
        }

        public static string AccessToTheDataSourceRefusedPleaseContactYourAdministrator
        {
            get { return "Access to the data source refused. Please contact your administrator."; }
        }

        public static string AnErrorOccuredWhileTryingToDownloadTheFilePleaseMakeSureThePathToTheFileExistsAndIsValid
        {
            get { return "An error occurred while trying to download the file. Please make sure the path to the file exists and is valid."; }
        }

        public static string AnErrorOccuredX
        {
            get { return "An error occurred: {0}"; }
        }

        public static string AnErrorOccurredWhileRefreshingTheList
        {
            get { return "An error occurred while refreshing the list."; }
        }

        public static string AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog
        {
            get { return "An unexpected error has occurred. Please check the execution log."; }
        }

        public static string AuthenticationInProgress
        {
            get { return "Authentication in progress..."; }
        }

        public static string AzureActiveDirectoryAuthenticationWithSqlServerFailed
        {
            get { return "Azure Active Directory authentication with SQL Server failed."; }
        }

        public static string BackupFailed
        {
            get { return "The backup failed."; }
        }

        public static string CantDoTheSelectedActionOnASessionLinkedToTheCredentialEntryXWhileInOfflineMode
        {
            get { return "You can't do the selected action on a session linked to the credential entry \"{0}\" while in offline mode."; }
        }

        public static string CantDoTheSelectedActionOnXWhileInOfflineMode
        {
            get { return "You can't do the selected action on \"{0}\" while in offline mode."; }
        }

        public static string CantOpenASessionUsingTheCredentialEntryXInOfflineModeWhenACheckOutIsRequired
        {
            get { return "You can't open a session using the credential entry \"{0}\" in offline mode when a check out is required."; }
        }

        public static string CantOpenXInOfflineModeWhenACheckOutIsRequired
        {
            get { return "You can't open \"{0}\" in offline mode when a check out is required."; }
        }

        public static string ClosingCiscoVPNConnection
        {
            get { return "Closing the Cisco VPN connection..."; }
        }

        public static string ClosingSonicWallVPNConnection
        {
            get { return "Closing the SonicWall VPN connection..."; }
        }

        public static string ClosingVPNConnection
        {
            get { return "Closing the VPN connection..."; }
        }

        public static string ConfirmCloseVPN
        {
            get { return "The VPN \"{0}\" is still open. Do you want to close it?"; }
        }

        public static string ConfirmOpenMultiSessions
        {
            get { return "Are you sure you want to open {0} sessions?"; }
        }

        public static string ConnectingToRemoteDesktopManagerOnline
        {
            get { return "Connecting to Remote Desktop Manager Online..."; }
        }

        public static string ConnectingToRemoteDesktopManagerServer
        {
            get { return "Connecting to Remote Desktop Manager Server..."; }
        }

        public static string ConnectionFailed
        {
            get { return "Connection failed."; }
        }

        public static string ConnectionFailedDueToMismatchOfUsersDuringTheAuthenticationProcess
        {
            get { return "The connection failed due to a mismatch of users during the authentication process (requested user: {0}, returned user: {1})."; }
        }

        public static string ConnectionRefusedTheDataSourceRefusesConnectionsFromTheAndroidRDMClient
        {
            get { return "Connection refused: the data source refuses connections from the Android Remote Desktop Manager client."; }
        }

        public static string ConnectionSuccessful
        {
            get { return "Connection successful."; }
        }

        public static string ConsoleManagerCopyright
        {
            get { return "Copyright (c) 2006-{0} Daldevel inc."; }
        }

        public static string ConsoleManagerDataSourceNotFound
        {
            get { return "The data source was not found."; }
        }

        public static string ConsoleManagerEnterpriseOnly
        {
            get { return "This command is only supported in the Enterprise edition."; }
        }

        public static string ConsoleManagerHelpMessage
        {
            get { return "Usage: RemoteDesktopManager [/datasource:<id>] [/department:<name>] [/session:<id>] [/changepassword:<id>] [/template <id> /host <host> [/port <port>] [/username <user>] [/domain <domain>] [/password <password>] [/tabpage <name>] [/tabtitle <title>]] [/filter:<text>] [/registeruser <name> /registerserial <serial>] [/close] [/CloseOnDisconnect] [/?]"; }
        }

        public static string ConsoleManagerInvalidDataSourceId
        {
            get { return "Invalid data source ID."; }
        }

        public static string ConsoleManagerInvalidParameters
        {
            get { return "Invalid parameters."; }
        }

        public static string ConsoleManagerInvalidSerialNumberSpecified
        {
            get { return "Invalid serial number specified."; }
        }

        public static string ConsoleManagerInvalidSessionIdSpecified
        {
            get { return "Invalid session ID specified."; }
        }

        public static string ConsoleManagerNoActionSpecified
        {
            get { return "No action specified."; }
        }

        public static string ConsoleManagerOpeningSessionX
        {
            get { return "Opening the session {0}..."; }
        }

        public static string ConsoleManagerPasswordChangedForX
        {
            get { return "Password changed for {0}."; }
        }

        public static string ConsoleManagerRegistrationSuccessful
        {
            get { return "Registration successful."; }
        }

        public static string ConsoleManagerTheApplicationIsUnableToExecuteTheAutoUpdate
        {
            get { return "The application is unable to execute the automatic update."; }
        }

        public static string ConsoleManagerTheHostNameMustBeSpecified
        {
            get { return "The host name must be specified."; }
        }

        public static string ConsoleManagerTheNewRegistrationNameMustBeSpecified
        {
            get { return "The new registration name must be specified."; }
        }

        public static string ConsoleManagerTheNewRegistrationSerialNumberMustBeSpecified
        {
            get { return "The new registration serial number must be specified."; }
        }

        public static string ConsoleManagerThePpasswordCantBeChangedForX
        {
            get { return "The password can't be changed for {0}."; }
        }

        public static string ConsoleManagerUnableToFindTheTemplate
        {
            get { return "Unable to find the template."; }
        }

        public static string DVLSNotResponding
        {
            get { return "The Daldevel Server is not responding."; }
        }

        public static string Dash
        {
            get { return "-"; }
        }

        public static string DataSourceMaximalVersionCheckFailed
        {
            get { return "This client version ({0}) is newer than the maximal version allowed by the data source \"{1}\"."; }
        }

        public static string DatabaseAlreadyExists
        {
            get { return "The database already exists."; }
        }

        public static string DatabaseUpgradeRequiredDesktopVersionRequiredContinue
        {
            get { return "The database needs an upgrade, which requires the desktop version of Remote Desktop Manager. Do you want to continue?"; }
        }

        public static string DatabaseUpgradeSuccessful
        {
            get { return "The database upgrade was successful."; }
        }

        public static string DoYouWantToConnectInOfflineMode
        {
            get { return "Do you want to connect in offline mode?"; }
        }

        public static string DoYouWantToOpenTheVPN
        {
            get { return "Do you want to open the VPN?"; }
        }

        public static string DoYouWantToQuit
        {
            get { return "Do you want to quit?"; }
        }

        public static string DownloadingDocument
        {
            get { return "Downloading the document..."; }
        }

        public static string DuplicateAddOnID
        {
            get { return "The add-on \"{0}\" has the same ID ({1}) as an add-on already loaded."; }
        }

        public static string EmailMessageVisitDPS
        {
            get { return "Visit the Daldevel Password Server to sign in."; }
        }

        public static string EncryptionKeyExportedToFileX
        {
            get { return "The encryption key has been exported to the file {0}."; }
        }

        public static string EnterpriseAndProRDMODatabasesAreOnlySupportedInTheXEdition
        {
            get { return "Enterprise and Pro Remote Desktop Manager Online databases are only supported in the {0} edition."; }
        }

        public static string ErrorInSave
        {
            get { return "An error occurred while saving."; }
        }

        public static string ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect
        {
            get { return "Error trying to download the file. Please make sure the path exists and is correct."; }
        }

        public static string FailedToCreateSchema
        {
            get { return "Failed to create the schema: "; }
        }

        public static string HostCouldNotBePingedContinueOpeningSession
        {
            get { return "The host could not be pinged. Continue opening the session?"; }
        }

        public static string HostNameRequiredWithTemplate
        {
            get { return "A host name is required with a template."; }
        }

        public static string InitializingDataSource
        {
            get { return "Initializing the data source..."; }
        }

        public static string InternetIsNotAvailable
        {
            get { return "Internet is not available."; }
        }

        public static string InvalidApplicationPassword
        {
            get { return "Invalid application password."; }
        }

        public static string InvalidOrDeletedDataSource
        {
            get { return "Invalid or deleted data source."; }
        }

        public static string InvalidUserNameOrPasswordPleaseVerifyYourCredentials
        {
            get { return "Invalid user name or password. Please verify your credentials."; }
        }

        public static string LastPassExceptionMessage_InvalidGoogleAuthenticatorCode
        {
            get { return "Invalid Google Authenticator code."; }
        }

        public static string LastPassExceptionMessage_InvalidPasword
        {
            get { return "Invalid password."; }
        }

        public static string LastPassExceptionMessage_InvalidResponse
        {
            get { return "Invalid response from LastPass."; }
        }

        public static string LastPassExceptionMessage_InvalidUserName
        {
            get { return "Invalid user name."; }
        }

        public static string LastPassExceptionMessage_InvalidYubikeyCode
        {
            get { return "Invalid YubiKey code."; }
        }

        public static string LastPassExceptionMessage_OtherError
        {
            get { return "LastPass returned an error."; }
        }

        public static string LastPassExceptionMessage_OutOfBandAuthenticationFailed
        {
            get { return "Out of band authentication failed."; }
        }

        public static string LastPassExceptionMessage_OutOfBandAuthenticationRequired
        {
            get { return "Out of band authentication is required."; }
        }

        public static string LastPassExceptionMessage_UnknownError
        {
            get { return "Unknown LastPass error."; }
        }

        public static string LastPassExceptionMessage_UnknownResponseSchema
        {
            get { return "Unknown LastPass response schema."; }
        }

        public static string LastPassExceptionMessage_UnsupportedFeature
        {
            get { return "This LastPass feature is not supported."; }
        }

        public static string LastPassExceptionMessage_WebException
        {
            get { return "Unable to reach LastPass."; }
        }

        public static string LockedBy
        {
            get { return "Locked by: "; }
        }

        public static string MACAddressMustContain6BytesSeparatedByColonX
        {
            get { return "The MAC address must contain 6 bytes separated by colons (received \"{0}\")."; }
        }

        public static string MySQLConnectionDataSourceDescriptionFormat
        {
            get { return "{0} - MySQL database: {1} {2}"; }
        }

        public static string MySQLUnableToSaveTheUserInTheDatabase
        {
            get { return "Unable to save the user in the database. Make sure the MySQL user used by {0} has the privileges to create users."; }
        }

        public static string NeedConfigureTwoFactorForDataSource
        {
            get { return "You need to configure the two-factor authentication for this data source."; }
        }

        public static string NetworkIsUnreachable
        {
            get { return "The network is unreachable."; }
        }

        public static string NewVersionAvailable
        {
            get { return "A new version is available."; }
        }

        public static string NewVersionAvailableGetInformation
        {
            get { return "A new version is available. Do you want more information?"; }
        }

        public static string NoNewComputerFound
        {
            get { return "No new computer found."; }
        }

        public static string NothingToCopyToTtheClipboard
        {
            get { return "Nothing to copy to the clipboard."; }
        }

        public static string Offline_Mode_Restricted_States
        {
            get { return " (restricted states)"; }
        }

        public static string OpeningCiscoVPNConnection
        {
            get { return "Opening the Cisco VPN connection..."; }
        }

        public static string OpeningSonicWallVPNConnection
        {
            get { return "Opening the SonicWall VPN connection..."; }
        }

        public static string OpeningVPNConnection
        {
            get { return "Opening the VPN connection..."; }
        }

        public static string OverwriteTheFile
        {
            get { return "Overwrite the file"; }
        }

        public static string PasswordBoxExceptionMessage_FailedForAnUnknownReason
        {
            get { return "The Password Box request failed for an unknown reason."; }
        }

        public static string PasswordBoxExceptionMessage_InvalidCredentials
        {
            get { return "Invalid Password Box credentials."; }
        }

        public static string PasswordBoxExceptionMessage_InvalidResponse
        {
            get { return "Invalid response from Password Box."; }
        }

        public static string PasswordFilledIn
        {
            get { return "(password filled in)"; }
        }

        public static string PingForVPN
        {
            get { return "Pinging the host to detect the VPN..."; }
        }

        public static string PingingHostSpace
        {
            get { return "Pinging host "; }
        }

        public static string PleaseCheckTheProvidedAWSCredentials
        {
            get { return "Please check the provided AWS credentials."; }
        }

        public static string PleaseEnterThePassphrase
        {
            get { return "Please enter the passphrase."; }
        }

        public static string PleaseEnterThePassword
        {
            get { return "Please enter the password."; }
        }

        public static string PleaseEnterTheProxyPassword
        {
            get { return "Please enter the proxy password."; }
        }

        public static string PleaseEnterTheXPassword
        {
            get { return "Please enter the {0} password."; }
        }

        public static string PleaseMakeSureUserHasRequiredPrivileges
        {
            get { return "please make sure the user has the required privileges."; }
        }

        public static string RDMSTwoFactorActivatedNotAllowedClientSide
        {
            get { return "Two-factor authentication is activated, but it can't be configured from the client side."; }
        }

        public static string RDMSTwoFactorYouCantConfigureEmail
        {
            get { return "You can't configure the email two-factor authentication from this application."; }
        }

        public static string RDMSTwoFactorYouCantConfigureSMS
        {
            get { return "You can't configure the SMS two-factor authentication from this application."; }
        }

        public static string RDMSUserIsNotApproved
        {
            get { return "The user is not approved."; }
        }

        public static string S3BucketNotFound
        {
            get { return "The S3 bucket was not found."; }
        }

        public static string S3FileNotFoundDoYouWantUsToCreateIt
        {
            get { return "The file was not found in the S3 bucket. Do you want us to create it?"; }
        }

        public static string S3InvalidBucketName
        {
            get { return "Invalid S3 bucket name."; }
        }

        public static string SQLServerConnectionDataSourceDescriptionFormat
        {
            get { return "{0} - SQL Server database: {1} {2}"; }
        }

        public static string SQLiteConnectionDataSourceDescriptionFormat
        {
            get { return "{0} - SQLite database: {1}"; }
        }

        public static string SSHCheckFingerPrintWarning
        {
            get { return "The server {0} presented a new fingerprint:\r\n{1}\r\nDo you trust this host?"; }
        }

        public static string SaveSuccessfulButCommandsFailed
        {
            get { return "Save successful, but some commands failed"; }
        }

        public static string ScanningPortSpace
        {
            get { return "Scanning port "; }
        }

        public static string SchemaDumpFailedWithErrorXXY
        {
            get { return "The schema dump failed with the error:{0}{0}{1}"; }
        }

        public static string SelectADestination
        {
            get { return "Select a destination"; }
        }

        public static string ShowAccessDenied
        {
            get { return "Access denied."; }
        }

        public static string SkipTheFile
        {
            get { return "Skip the file"; }
        }

        public static string SynchronizationCanOnlyBeStartedByAnAdministrator
        {
            get { return "Synchronization can only be started by an administrator."; }
        }

        public static string SynchronizationIsOnlySupportedInTheEnterpriseEdition
        {
            get { return "Synchronization is only supported in the Enterprise edition."; }
        }

        public static string TeamConnectionDataSourceDescriptionFormat
        {
            get { return "{0} - {1} {2}"; }
        }

        public static string TheCredentialEntryXIsCurrentlyCheckedOutByY
        {
            get { return "The credential entry \"{0}\" is currently checked out by {1}."; }
        }

        public static string TheCredentialEntryXRequiresACheckOut
        {
            get { return "The credential entry \"{0}\" requires a check out."; }
        }

        public static string TheCurrentDataSourceSubscriptionIsInvalid
        {
            get { return "The current data source subscription is invalid."; }
        }

        public static string TheDataSourceIsOffline
        {
            get { return "The data source is offline."; }
        }

        public static string TheDataSourceIsOfflineDoYouWantToConnectInOfflineMode
        {
            get { return "The data source is offline. Do you want to connect in offline mode?"; }
        }

        public static string TheDataSourceXCantBeLoadedWithAnExpiredTrial
        {
            get { return "The data source \"{0}\" can't be loaded with an expired trial."; }
        }

        public static string TheDatabaseFilenameIsRequired
        {
            get { return "The database file name is required."; }
        }

        public static string TheDatabasePasswordIsInvalid
        {
            get { return "The database password is invalid."; }
        }

        public static string TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt
        {
            get { return "The file \"{0}\" already exists in the destination folder. What will you do with it?"; }
        }

        public static string TheGroupAlreadyExists
        {
            get { return "The group already exists."; }
        }

        public static string TheHostIsUnreachableOnPortX
        {
            get { return "The host is unreachable on port {0}."; }
        }

        public static string TheIdentityOfXCanNotBeVerifiedByZ
        {
            get { return "The identity of \"{0}\" can not be verified by {1}."; }
        }

        public static string ThePasswordCantBeSetBecauseLoginAlreadyExistsButCreated
        {
            get { return "The user has been created, but the password can't be set because the login already exists."; }
        }

        public static string TheRepositoryAlreadyExists
        {
            get { return "The repository already exists."; }
        }

        public static string TheSessionXIsCurrentlyCheckedOutByY
        {
            get { return "The session \"{0}\" is currently checked out by {1}."; }
        }

        public static string TheSessionXRequiresACheckOut
        {
            get { return "The session \"{0}\" requires a check out."; }
        }

        public static string TheUserIsDisabled
        {
            get { return "The user is disabled."; }
        }

        public static string TheUserIsLocked
        {
            get { return "The user is locked."; }
        }

        public static string TheUserIsNotApproved
        {
            get { return "The user is not approved."; }
        }

        public static string TheUserIsNotFound
        {
            get { return "The user is not found."; }
        }

        public static string TheUserNameMustBeAValidEmail
        {
            get { return "The user name must be a valid email."; }
        }

        public static string ThisSessionCantBeOpenedWithTheStatus
        {
            get { return "This session can't be opened with the status \"{0}\"."; }
        }

        public static string ThisSessionRequiresSessionRecordingItCannotBeOpenedFromThisApplication
        {
            get { return "This session requires session recording; it cannot be opened from this application."; }
        }

        public static string TooManyUsersConfiguredForTheCurrentRemoteDesktopManagerOnlineSubscription
        {
            get { return "Too many users are configured for the current Remote Desktop Manager Online subscription."; }
        }

        public static string TryingToReachHostOnPortX
        {
            get { return "Trying to reach the host on port {0}..."; }
        }

        public static string TwoFactorConfigurationSuccessed
        {
            get { return "The two-factor configuration succeeded."; }
        }

        public static string UnableGetConnectedStateDoYouHaveACCESS_NETWORK_STATEPermission
        {
            get { return "Unable to get the connected state. Do you have the ACCESS_NETWORK_STATE permission?"; }
        }

        public static string UnableGetWIFIManagerDoYouHaveACCESS_WIFI_STATEPermission
        {
            get { return "Unable to get the Wi-Fi manager. Do you have the ACCESS_WIFI_STATE permission?"; }
        }

        public static string UnableToAddTheSessionYouHaveReachedTheMaximumAllowedForYourSubscription
        {
            get { return "Unable to add the session: you have reached the maximum allowed for your subscription."; }
        }

        public static string UnableToConnectCiscoVPN
        {
            get { return "Unable to connect the Cisco VPN."; }
        }

        public static string UnableToConnectCiscoVPNProfileNotSpecified
        {
            get { return "Unable to connect the Cisco VPN: the profile is not specified."; }
        }

        public static string UnableToConnectCiscoVPNWithArguments
        {
            get { return "Unable to connect the Cisco VPN with the specified arguments."; }
        }

        public static string UnableToConnectSonicWallVPN
        {
            get { return "Unable to connect the SonicWall VPN."; }
        }

        public static string UnableToConnectSonicWallVPNMissingProfileParameter
        {
            get { return "Unable to connect the SonicWall VPN: the profile parameter is missing."; }
        }

        public static string UnableToConnectToTheDatabaseCrLfCrLf
        {
            get { return "Unable to connect to the database.\r\n\r\n"; }
        }

        public static string UnableToConnectToTheServerNativeClientNotInstalled
        {
            get { return "Unable to connect to the server: the SQL Server Native Client is not installed.\r\n\r\n"; }
        }

        public static string UnableToConnectVPNWithParameter
        {
            get { return "Unable to connect the VPN with the specified parameter."; }
        }

        public static string UnableToCopyToTheDeviceClipboardTheDataExceedsOneMb
        {
            get { return "Unable to copy to the device clipboard: the data exceeds 1 MB."; }
        }

        public static string UnableToCreateDatabaseCrLfCrLf
        {
            get { return "Unable to create the database.\r\n\r\n"; }
        }

        public static string UnableToDecryptTheData
        {
            get { return "Unable to decrypt the data."; }
        }

        public static string UnableToDeleteTheRoleCrLfCrLf
        {
            get { return "Unable to delete the role.\r\n\r\n"; }
        }

        public static string UnableToDeleteTheUserCrLfCrLf
        {
            get { return "Unable to delete the user.\r\n\r\n"; }
        }

        public static string UnableToDeleteTheUserX
        {
            get { return "Unable to delete the user: {0}"; }
        }

        public static string UnableToDeserializeTheDropboxContentCrLfX
        {
            get { return "Unable to deserialize the Dropbox content:\r\n"; }
        }

        public static string UnableToDetectTheHostAvailability
        {
            get { return "Unable to detect the host availability."; }
        }

        public static string UnableToDisconnectCiscoVPN
        {
            get { return "Unable to disconnect the Cisco VPN."; }
        }

        public static string UnableToDisconnectSonicWallVPN
        {
            get { return "Unable to disconnect the SonicWall VPN."; }
        }

        public static string UnableToDisconnectVPNWithRasdial
        {
            get { return "Unable to disconnect the VPN with rasdial."; }
        }

        public static string UnableToExecuteAction
        {
            get { return "Unable to execute the action."; }
        }

        public static string UnableToExecuteTheWebBrowserX
        {
            get { return "Unable to execute the web browser for {0}."; }
        }

        public static string UnableToFindTheApplication
        {
            get { return "Unable to find the application."; }
        }

        public static string UnableToFindTheApplicationWithDefault
        {
            get { return "Unable to find the application at its default location."; }
        }

        public static string UnableToFindTheDownloadedSetup
        {
            get { return "Unable to find the downloaded setup."; }
        }

        public static string UnableToFindTheExecutable
        {
            get { return "Unable to find the executable."; }
        }

        public static string UnableToFindThePath
        {
            get { return "Unable to find the path."; }
        }

        public static string UnableToFindTheSelectedTemplate
        {
            get { return "Unable to find the selected template."; }
        }

        public static string UnableToFindTheXApplicationMakeSureItSInstalled
        {
            get { return "Unable to find the {0} application. Make sure it's installed."; }
        }

        public static string UnableToInitializeTheSecurityProvider
        {
            get { return "Unable to initialize the security provider"; }
        }

        public static string UnableToLoadLastPassEntryHasItBeenDeleted
        {
            get { return "Unable to load the LastPass entry. Has it been deleted?"; }
        }

        public static string UnableToLoadOnePasswordEntryHasItBeenDeleted
        {
            get { return "Unable to load the 1Password entry. Has it been deleted?"; }
        }

        public static string UnableToLoadOptionFile
        {
            get { return "Unable to load the option file."; }
        }

        public static string UnableToLoadPasswordBoxEntryHasItBeenDeleted
        {
            get { return "Unable to load the Password Box entry. Has it been deleted?"; }
        }

        public static string UnableToLoadTheData
        {
            get { return "Unable to load the data."; }
        }

        public static string UnableToOpenCommunicationSessionContinue
        {
            get { return "Unable to open the communication session. Continue?"; }
        }

        public static string UnableToOpenEncryptedFile
        {
            get { return "Unable to open the encrypted file."; }
        }

        public static string UnableToOpenOnePasswordDataFolder
        {
            get { return "Unable to open the 1Password data folder."; }
        }

        public static string UnableToOpenTheUrl
        {
            get { return "Unable to open the URL: "; }
        }

        public static string UnableToOpenVPNContinue
        {
            get { return "Unable to open the VPN. Continue?"; }
        }

        public static string UnableToRegisterStandardEdition
        {
            get { return "Unable to register the Standard edition."; }
        }

        public static string UnableToResolveHostName
        {
            get { return "Unable to resolve the host name: "; }
        }

        public static string UnableToSaveAccessDenied
        {
            get { return "Unable to save: access denied."; }
        }

        public static string UnableToSaveAlreadyExists
        {
            get { return "Unable to save: the item already exists."; }
        }

        public static string UnableToSaveEntry
        {
            get { return "Unable to save the entry."; }
        }

        public static string UnableToSaveInvalidData
        {
            get { return "Unable to save: invalid data."; }
        }

        public static string UnableToSaveLicenseExpired
        {
            get { return "Unable to save: the license is expired."; }
        }

        public static string UnableToSaveLockedByAnotherProcess
        {
            get { return "Unable to save: the file is locked by another process. Do you want to retry?"; }
        }

        public static string UnableToSaveNotFound
        {
            get { return "Unable to save: the item was not found."; }
        }

        public static string UnableToSavePersonalConnectionsCrLfCrLf
        {
            get { return "Unable to save the personal entries.\r\n\r\n"; }
        }

        public static string UnableToSaveTheDocumentErrorCode
        {
            get { return "Unable to save the document. Error code: "; }
        }

        public static string UnableToSaveTheDocumentMaximumAttachmentSizeReached
        {
            get { return "Unable to save the document: the maximum attachment size is reached."; }
        }

        public static string UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf
        {
            get { return "Unable to save the file: the directory does not exist.\r\n\r\n"; }
        }

        public static string UnableToSaveTheGroupCrLfCrLf
        {
            get { return "Unable to save the group.\r\n\r\n"; }
        }

        public static string UnableToSaveTheUser
        {
            get { return "Unable to save the user. "; }
        }

        public static string UnableToSaveTheUserInTheDatabaseCrLfCrLf
        {
            get { return "Unable to save the user in the database.\r\n\r\n"; }
        }

        public static string UnableToSaveToDo
        {
            get { return "Unable to save the to-do."; }
        }

        public static string UnableToSaveTwoFactor
        {
            get { return "Unable to save the two-factor configuration."; }
        }

        public static string UnableToSaveUser
        {
            get { return "Unable to save the user"; }
        }

        public static string UnableToSaveUserDuplicateLoginEmail
        {
            get { return "Unable to save the user: the login email is already used."; }
        }

        public static string UnableToUpdateOtherInstanceRunning
        {
            get { return "Unable to update: another instance of the application is running."; }
        }

        public static string UnableToValidateYourAuthAnvilCode
        {
            get { return "Unable to validate your AuthAnvil code."; }
        }

        public static string UnableToValidateYourEmailCode
        {
            get { return "Unable to validate your email code."; }
        }

        public static string UnableToValidateYourGoogleAuthenticator
        {
            get { return "Unable to validate your Google Authenticator code."; }
        }

        public static string UnableToValidateYourRadiusPassCode
        {
            get { return "Unable to validate your RADIUS passcode."; }
        }

        public static string UnableToValidateYourSafeNetCode
        {
            get { return "Unable to validate your SafeNet code."; }
        }

        public static string UnableToValidateYourSmsCode
        {
            get { return "Unable to validate your SMS code."; }
        }

        public static string UnableToValidateYourYubikey
        {
            get { return "Unable to validate your YubiKey."; }
        }

        public static string UpgradingDatabase
        {
            get { return "Upgrading the database..."; }
        }

        public static string UploadingDocument
        {
            get { return "Uploading the document..."; }
        }

        public static string UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator
        {
            get { return "The user {0} has not been granted access rights to the repository {1}. Please contact your system administrator."; }
        }

        public static string UsingConnectionStringX
        {
            get { return "Using the connection string: {0}"; }
        }

        public static string VersionIsUpToDate
        {
            get { return "Your version is up to date."; }
        }

        public static string VersionIsUpToDateMoreDownload
        {
            get { return "Your version is up to date. More downloads are available on the web site."; }
        }

        public static string WakeOnLANFailedPleaseVerifyYourSettings
        {
            get { return "Wake-on-LAN failed. Please verify your settings."; }
        }

        public static string WindowsAuthenticationIsDisabled
        {
            get { return "Windows authentication is disabled."; }
        }

        public static string XAreIsSupportedOnAndroidAtThisTimeY
        {
            get { return "{0} is not supported on Android at this time. {1}"; }
        }

        public static string XCannotBeOpenedAtThisTime
        {
            get { return "\"{0}\" cannot be opened at this time."; }
        }

        public static string XCertificatesCouldNotBeRecoveredAndHaveBeenRemoved
        {
            get { return "{0} certificates could not be recovered and have been removed."; }
        }

        public static string XUnableToDetectTheInternet
        {
            get { return "{0}: unable to detect the Internet."; }
        }

        public static string YouMustConfigureTwoFactorAuthenticationAccountBeforeYouCanAccessItFromThisApp
        {
            get { return "You must configure the two-factor authentication of your account before you can access it from this application."; }
        }

        public static string YouMustSelectAValid2FADevice
        {
            get { return "You must select a valid two-factor device."; }
        }

        public static string YouNeedToHaveAGoogleAuthenticatorAccountToLogonDoYouWantToConfigureIt
        {
            get { return "You need a Google Authenticator account to log on. Do you want to configure it?"; }
        }

        public static string YourDaldevelServerXIsNoLongerSupportedTheMinimalSupportedVersionIsY
        {
            get { return "Your Daldevel Server ({0}) is no longer supported. The minimal supported version is {1}."; }
        }

        public static string YourDatabaseSchemaWasSentToUsForAnalysisThankYou
        {
            get { return "Your database schema was sent to us for analysis. Thank you."; }
        }

        public static string YourRemoteDesktopManagerOnlineDataSourceIsDisabled
        {
            get { return "Your Remote Desktop Manager Online data source is disabled."; }
        }

        public static string YourRemoteDesktopManagerOnlineDataSourceSubscriptionIsExpiredOnlyTheOwnerCanConnect
        {
            get { return "Your Remote Desktop Manager Online data source subscription is expired; only the owner can connect."; }
        }

        public static string YourRemoteDesktopManagerOnlineSubscriptionIsExpiredYouAreInGracePeriod
        {
            get { return "Your Remote Desktop Manager Online subscription is expired; you are in the grace period."; }
        }

        public static string YourRemoteDesktopManagerServerSubscriptionIsExpired
        {
            get { return "Your Remote Desktop Manager Server subscription is expired."; }
        }

        public static string YourRemoteDesktopManagerServerSubscriptionIsExpiredYouAreInGracePeriod
        {
            get { return "Your Remote Desktop Manager Server subscription is expired; you are in the grace period."; }
        }

        public static string YourUnderlyingDatabaseHasInconsistencyIssues
        {
            get { return "Your underlying database has inconsistency issues. Please contact your administrator."; }
        }

        public static string YourUnderlyingDatabaseHasInconsistencyIssuesFixIT
        {
            get { return "Your underlying database has inconsistency issues. Reset the connection history to fix it."; }
        }

        public static string YourValidationCodeIsX
        {
            get { return "Your validation code is {0}"; }
        }
    }
}
