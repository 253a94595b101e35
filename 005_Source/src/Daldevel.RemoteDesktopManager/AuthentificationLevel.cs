namespace Daldevel.RemoteDesktopManager
{
    public enum AuthentificationLevel
    {
        NO_AUTHENTIFICATION,
        SSL_NOT_REQUIRED,
        SSL_REQUIRED
    }
}
