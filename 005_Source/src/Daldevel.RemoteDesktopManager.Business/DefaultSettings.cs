namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The formatting settings of the reports (error report, diagnostic).
    /// </summary>
    public class DefaultSettings
    {
        public static DefaultSettings Instance { get; } = new DefaultSettings();

        /// <summary>
        /// Ends a line of a report; the reports are HTML.
        /// </summary>
        public string EndLine => "<br>";
    }
}
