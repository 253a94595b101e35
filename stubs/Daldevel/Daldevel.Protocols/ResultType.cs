// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// The command a transfer result answers.
    /// </summary>
    public enum ResultType
    {
        None,
        FtpList,
        FtpDownload,
        FtpUpload,
        SftpList,
        SftpDownload,
        SftpUpload,
        WebDavList,
        WebDavGet,
        WebDavUpload,
        WebDavMkCol
    }
}
