using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The business services registered in the service container.
    /// </summary>
    public static class BusinessManager
    {
        public static IImageService ImageService => ServiceContainer.Resolve<IImageService>();

        public static IRepositoryService RepositoryService => ServiceContainer.Resolve<IRepositoryService>();

        public static ISecurityProviderService SecurityProviderService => ServiceContainer.Resolve<ISecurityProviderService>();
    }
}
