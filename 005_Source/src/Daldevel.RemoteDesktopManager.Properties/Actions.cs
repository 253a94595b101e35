namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// The headings of the parts added to the error report.
    /// </summary>
    public static class Actions
    {
        /// <summary>
        /// Heads the details of the error.
        /// </summary>
        public const string Annotation = "<br>Details:<br>";
    }
}
