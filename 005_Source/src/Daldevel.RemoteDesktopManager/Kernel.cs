using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Entry point to the services registered in the ServiceContainer: the application's own services
    /// (ServiceInitializer) and the ones the host hands in (UI, actions, embedded views, bitmaps...).
    /// Used qualified (Kernel.LogService) or through "using static Daldevel.RemoteDesktopManager.Kernel;".
    /// </summary>
    public static class Kernel
    {
        #region Host services

        public static IActionService ActionService => ServiceContainer.Resolve<IActionService>();

        public static IBitmapWrapperFactory BitmapWrapperFactory => ServiceContainer.Resolve<IBitmapWrapperFactory>();

        public static IEmbeddedViewService EmbeddedViewService => ServiceContainer.Resolve<IEmbeddedViewService>();

        public static IImageUtilsService ImageUtilsService => ServiceContainer.Resolve<IImageUtilsService>();

        public static IIPCServerService IPCServerService => ServiceContainer.Resolve<IIPCServerService>();

        public static IRecordingService RecordingService => ServiceContainer.Resolve<IRecordingService>();

        public static IStartupService StartupService => ServiceContainer.Resolve<IStartupService>();

        public static IUIService UIService => ServiceContainer.Resolve<IUIService>();

        #endregion

        #region Application services

        public static IApplicationService ApplicationService => ServiceContainer.Resolve<IApplicationService>();

        public static IAutoOpenService AutoOpenService => ServiceContainer.Resolve<IAutoOpenService>();

        public static IConnectionService ConnectionService => ServiceContainer.Resolve<IConnectionService>();

        public static IConnectionTypeService ConnectionTypeService => ServiceContainer.Resolve<IConnectionTypeService>();

        public static IConsoleService ConsoleService => ServiceContainer.Resolve<IConsoleService>();

        public static IDataSourceService DataSourceService => ServiceContainer.Resolve<IDataSourceService>();

        public static IDiagnosticService DiagnosticService => ServiceContainer.Resolve<IDiagnosticService>();

        public static IDomainService DomainService => ServiceContainer.Resolve<IDomainService>();

        public static IEncryptionService EncryptionService => ServiceContainer.Resolve<IEncryptionService>();

        public static IImportExportService ImportExportService => ServiceContainer.Resolve<IImportExportService>();

        public static IInstallationPathService InstallationPathService => ServiceContainer.Resolve<IInstallationPathService>();

        public static ILockService LockService => ServiceContainer.Resolve<ILockService>();

        public static ILogService LogService => ServiceContainer.Resolve<ILogService>();

        public static IOfflineService OfflineService => ServiceContainer.Resolve<IOfflineService>();

        public static IPingService PingService => ServiceContainer.Resolve<IPingService>();

        public static IProfileService ProfileService => ServiceContainer.Resolve<IProfileService>();

        public static IQuickConnectService QuickConnectService => ServiceContainer.Resolve<IQuickConnectService>();

        public static IRegistrationService RegistrationService => ServiceContainer.Resolve<IRegistrationService>();

        public static ISupportService SupportService => ServiceContainer.Resolve<ISupportService>();

        public static ISystemService SystemService => ServiceContainer.Resolve<ISystemService>();

        public static IUserNotificationService UserNotificationService => ServiceContainer.Resolve<IUserNotificationService>();

        public static IVariableService VariableService => ServiceContainer.Resolve<IVariableService>();

        public static IVPNService VPNService => ServiceContainer.Resolve<IVPNService>();

        #endregion
    }
}
