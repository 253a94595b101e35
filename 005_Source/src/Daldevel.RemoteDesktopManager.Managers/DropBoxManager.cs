using Dropbox.Api;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Access to Dropbox for the Dropbox data sources.
    /// </summary>
    public static class DropBoxManager
    {
        /// <summary>
        /// The key of the Dropbox application registered by the vendor; it is not part of this code.
        /// </summary>
        public static string ApiKey => string.Empty;

        /// <summary>
        /// The secret of the Dropbox application registered by the vendor; it is not part of this code.
        /// </summary>
        public static string AppSecret => string.Empty;

        /// <summary>
        /// Writes a path the way the Dropbox API wants it: forward slashes, a leading slash, no trailing slash, empty for the root.
        /// </summary>
        public static string FixupPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            var result = "/" + path.Replace('\\', '/').Trim().Trim('/');
            return result == "/" ? string.Empty : result;
        }

        public static DropboxClient GetDropBoxClient(string accessToken)
        {
            return new DropboxClient(accessToken);
        }
    }
}
