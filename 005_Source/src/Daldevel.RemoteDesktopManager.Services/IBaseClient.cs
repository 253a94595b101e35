using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// An application (client) running on the services: the host application pushes itself on start.
    /// </summary>
    public interface IBaseClient
    {
        /// <summary>
        /// What the application is: its name, type, files and images.
        /// </summary>
        ApplicationDescriptor ApplicationDescriptor { get; }

        void Shutdown();
    }
}
