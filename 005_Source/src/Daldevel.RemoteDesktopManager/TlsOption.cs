namespace Daldevel.RemoteDesktopManager
{
    public enum TlsOption
    {
        Any,
        Ssl,
        X509
    }
}
