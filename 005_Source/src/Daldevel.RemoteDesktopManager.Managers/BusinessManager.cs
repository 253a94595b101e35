using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The business services registered in the service container.
    /// </summary>
    public static class BusinessManager
    {
        public static IApplicationService ApplicationService => ServiceContainer.Resolve<IApplicationService>();

        public static IEncryptionService EncryptionService => ServiceContainer.Resolve<IEncryptionService>();

        public static IImageService ImageService => ServiceContainer.Resolve<IImageService>();

        /// <summary>
        /// The options of the application, which tell what is enabled (e.g. a profiler level).
        /// </summary>
        public static Business.Options.Option OptionService => OptionManager.Options;

        public static IRepositoryService RepositoryService => ServiceContainer.Resolve<IRepositoryService>();

        public static ISecurityProviderService SecurityProviderService => ServiceContainer.Resolve<ISecurityProviderService>();
    }
}
