namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The FTP transfer type.
    /// </summary>
    public enum FtpTransferType
    {
        Binary = 0,
        Ascii = 1
    }
}
