using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How entries are exported to HTML: the look, which secrets go in and the password that protects them.
    /// </summary>
    public class HtmlExportParameters
    {
        /// <summary>
        /// When true and no password is given, secrets are written in clear.
        /// </summary>
        public bool AllowUnencryptedPassword { get; set; }

        public HtmlExportAppearance Appearance { get; set; }

        public bool IncludeConnectionPassword { get; set; }

        public HtmlExportMode Mode { get; set; }

        /// <summary>
        /// The password the secrets are encrypted with in the page.
        /// </summary>
        public SecureString Password { get; set; }

        public bool ShowState { get; set; }
    }
}
