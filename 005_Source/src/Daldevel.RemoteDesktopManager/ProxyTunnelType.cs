namespace Daldevel.RemoteDesktopManager
{
    public enum ProxyTunnelType
    {
        Http,
        Socks4,
        Socks5
    }
}
