namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Application password and startup checks of the host application (Kernel.StartupService); registered by the host.
    /// </summary>
    public interface IStartupService
    {
        bool HasApplicationPassword { get; }

        string GoogleAuthenticatorSecret { get; }

        void SetApplicationPassword(string password, bool useWindowsPassword);
    }
}
