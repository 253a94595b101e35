/*
 * Fills the ServiceContainer at startup by creating one instance of each service class and
 * registering it under its interface type, so later code can resolve services by interface. All
 * the work happens in Initialize, which constructs every service eagerly in the listed order.
 * Nothing here resolves a service, so the order matters only through side effects of the
 * constructors themselves. Some registered classes, such as the data source, domain and VPN
 * services, are stateless wrappers over manager classes, so one shared instance serves every
 * caller.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
	public static class ServiceInitializer
	{
		/// <summary>
		/// Each call pairs an interface type with a freshly created object. The interface is passed
		/// as a Type value, so the compiler cannot check that the object implements it. Calling
		/// Initialize again builds a second full set of instances and registers each type again;
		/// what a repeat registration does is up to ServiceContainer.
		/// </summary>
		public static void Initialize()
		{
			ServiceContainer.Register(typeof(IApplicationService), new ApplicationService());
			ServiceContainer.Register(typeof(IOfflineService), new OfflineService());
			// DomainService, DataSourceService and VPNService declare no constructor. Creating
			// them does nothing beyond allocation, so their positions in this list carry no
			// dependency.
			ServiceContainer.Register(typeof(IDomainService), new DomainService());
			ServiceContainer.Register(typeof(IDropBoxService), new DropBoxService());
			ServiceContainer.Register(typeof(IFileService), new FileService());
			ServiceContainer.Register(typeof(IGroupConnectionTypeService), new GroupConnectionTypeService());
			ServiceContainer.Register(typeof(ILocalizationService), new LocalizationService());
			ServiceContainer.Register(typeof(ILockService), new LockService());
			ServiceContainer.Register(typeof(ILogService), new LogService());
			ServiceContainer.Register(typeof(IManifestService), new ManifestService());
			ServiceContainer.Register(typeof(IOnePasswordService), new OnePasswordService());
			ServiceContainer.Register(typeof(IPrivateConnectionService), new PrivateConnectionService());
			ServiceContainer.Register(typeof(IPrivateKeyService), new PrivateKeyService());
			ServiceContainer.Register(typeof(IQuickConnectService), new QuickConnectService());
			ServiceContainer.Register(typeof(IRDMOService), new RDMOService());
			ServiceContainer.Register(typeof(IRDMSService), new RDMSService());
			ServiceContainer.Register(typeof(IRegistrationService), new RegistrationService());
			ServiceContainer.Register(typeof(IReportService), new ReportService());
			ServiceContainer.Register(typeof(IRtfHelperService), new RtfHelperService());
			ServiceContainer.Register(typeof(ISecurityProviderService), new SecurityProviderService());
			ServiceContainer.Register(typeof(IAddOnService), new AddOnService());
			ServiceContainer.Register(typeof(IErrorService), new ErrorService());
			ServiceContainer.Register(typeof(IOptionService), new OptionService());
			ServiceContainer.Register(typeof(IPasswordBoxService), new PasswordBoxService());
			ServiceContainer.Register(typeof(IPasswordStrengthService), new PasswordStrengthService());
			ServiceContainer.Register(typeof(IAutoOpenService), new AutoOpenService());
			ServiceContainer.Register(typeof(ITrackingService), new TrackingService());
			ServiceContainer.Register(typeof(IUpdateService), new UpdateService());
			ServiceContainer.Register(typeof(IUserNotificationService), new UserNotificationService());
			ServiceContainer.Register(typeof(IVariableService), new VariableService());
			ServiceContainer.Register(typeof(IConnectionTypeService), new ConnectionTypeService());
			ServiceContainer.Register(typeof(IContactTypeService), new ContactTypeService());
			ServiceContainer.Register(typeof(ICountryService), new CountryService());
			ServiceContainer.Register(typeof(ICredentialTypeService), new CredentialTypeService());
			ServiceContainer.Register(typeof(IConsoleService), new ConsoleService());
			ServiceContainer.Register(typeof(IDataEntryConnectionTypeService), new DataEntryConnectionTypeService());
			// One shared instance is enough because every member reads or writes DataSourceManager
			// rather than fields of its own.
			ServiceContainer.Register(typeof(IDataSourceService), new DataSourceService());
			ServiceContainer.Register(typeof(IDataSourceTypeService), new DataSourceTypeService());
			// Unlike its neighbours, this class is named through the ServiceStack namespace
			// qualifier. It resolves from that namespace rather than by its simple name.
			ServiceContainer.Register(typeof(IDocumentTypeService), new ServiceStack.DocumentTypeService());
			ServiceContainer.Register(typeof(ISecurityRoleService), new SecurityRoleService());
			ServiceContainer.Register(typeof(IImportExportService), new ImportExportService());
			ServiceContainer.Register(typeof(IBackupService), new BackupService());
			ServiceContainer.Register(typeof(ISecurityGroupService), new SecurityGroupService());
			ServiceContainer.Register(typeof(IRootConnectionService), new RootConnectionService());
			ServiceContainer.Register(typeof(IZohoVaultService), new ZohoVaultService());
			ServiceContainer.Register(typeof(IStickyPasswordService), new StickyPasswordService());
			ServiceContainer.Register(typeof(IConnectionDefinitionService), new ConnectionDefinitionService());
			// Registered only under IVPNService, yet the instance also implements
			// IBaseConnectionTypeService, whose Descriptors it serves from the VPN descriptor
			// list.
			ServiceContainer.Register(typeof(IVPNService), new VPNService());
			ServiceContainer.Register(typeof(ITwoFactorService), new TwoFactorService());
			ServiceContainer.Register(typeof(IRemoteCommandService), new RemoteCommandService());
			ServiceContainer.Register(typeof(IPingService), new PingService());
			ServiceContainer.Register(typeof(IClipboardService), new ClipboardService());
			ServiceContainer.Register(typeof(INameIDService), new NameIDService());
			ServiceContainer.Register(typeof(ISupportService), new SupportService());
			ServiceContainer.Register(typeof(IWebBrowserService), new WebBrowserService());
			ServiceContainer.Register(typeof(ITeamPassService), new TeamPassService());
			ServiceContainer.Register(typeof(IRepositoryService), new RepositoryService());
			ServiceContainer.Register(typeof(IPasswordTemplateService), new PasswordTemplateService());
			ServiceContainer.Register(typeof(IPasswordComplexityService), new PasswordComplexityService());
			ServiceContainer.Register(typeof(ILocalLogService), new LocalLogService());
			ServiceContainer.Register(typeof(IEncryptionService), new EncryptionService());
			ServiceContainer.Register(typeof(IGroupInfoService), new GroupInfoService());
			ServiceContainer.Register(typeof(IUserService), new UserService());
			ServiceContainer.Register(typeof(IRoleService), new RoleService());
			ServiceContainer.Register(typeof(ISecurityService), new SecurityService());
			// The interface and class names differ here: ISessionToolTypeService is served by
			// SessionToolConnectionTypeService.
			ServiceContainer.Register(typeof(ISessionToolTypeService), new SessionToolConnectionTypeService());
			ServiceContainer.Register(typeof(IDiagnosticService), new DiagnosticService());
			ServiceContainer.Register(typeof(ISyncTypeService), new SyncTypeService());
			ServiceContainer.Register(typeof(IGroupConnectionService), new GroupConnectionService());
			ServiceContainer.Register(typeof(ISystemService), new SystemService());
			ServiceContainer.Register(typeof(ITemplateService), new TemplateService());
			ServiceContainer.Register(typeof(ILastPassService), new LastPassService());
			// The casing differs between IPMProService and PmProService, and both must be spelled
			// exactly as declared.
			ServiceContainer.Register(typeof(IPMProService), new PmProService());
			ServiceContainer.Register(typeof(IHtmlExportService), new HtmlExportService());
			ServiceContainer.Register(typeof(IImageService), new ImageService());
			ServiceContainer.Register(typeof(IInstallationPathService), new InstallationPathService());
			ServiceContainer.Register(typeof(IOpenedConnectionService), new OpenedConnectionService());
			ServiceContainer.Register(typeof(IDaldevelHubService), new DaldevelHubService());
			ServiceContainer.Register(typeof(ICertificateService), new CertificateService());
			ServiceContainer.Register(typeof(IBitwardenService), new BitwardenService());
			ServiceContainer.Register(typeof(IConnectionOverrideService), new ConnectionOverrideService());
			ServiceContainer.Register(typeof(IConnectionService), new ConnectionService());
			ServiceContainer.Register(typeof(IConnectionStringService), new ConnectionStringService());
			ServiceContainer.Register(typeof(IProfileService), new ProfileService());
		}
	}
}
