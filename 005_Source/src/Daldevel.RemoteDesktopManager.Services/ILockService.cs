namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ILockService
    {
        string GoogleAuthenticatorKey { get; set; }
    }
}
