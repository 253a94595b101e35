namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ILockService
    {
        string GoogleAuthenticatorKey { get; set; }

        bool IsLocked { get; }

        bool EnsureApplicationUnlocked(string password);
    }
}
