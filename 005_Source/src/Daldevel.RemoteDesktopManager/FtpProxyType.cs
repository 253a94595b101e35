namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The proxy used by an FTP/SFTP entry.
    /// </summary>
    public enum FtpProxyType
    {
        None = 0,
        Http = 1,
        HTTP1_1 = Http,
        Socks4 = 2,
        Socks4A = 3,
        Socks5 = 4
    }
}
