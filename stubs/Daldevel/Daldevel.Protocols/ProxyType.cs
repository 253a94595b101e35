namespace Daldevel.Protocols
{
    public enum ProxyType
    {
        None = 0,
        Http,
        HTTP1_1,
        Socks4,
        Socks4A,
        Socks4a = Socks4A,
        Socks5,
        Ssh
    }
}
