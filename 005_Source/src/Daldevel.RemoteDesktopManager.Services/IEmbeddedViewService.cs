namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The host's embedded session views (Kernel.EmbeddedViewService); registered by the host.
    /// </summary>
    public interface IEmbeddedViewService
    {
        int ConnectionCount { get; }

        void FocusDashboard();

        bool HasOpenedConnections();
    }
}
