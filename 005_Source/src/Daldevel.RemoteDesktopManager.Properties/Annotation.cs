namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// The texts of the error report.
    /// </summary>
    public static class Annotation
    {
        /// <summary>
        /// The error report: {0} data source type, {1} data source information, {2} end user licence, {3} serial,
        /// {4} expiration, {5} culture, {6} system, {7} running since, {8} memory, {9} opened sessions,
        /// {10} terminal services, {11} the error, {12} application log, {13} application folder.
        /// </summary>
        public const string Error = "Data source: {0}<br>{1}{2}{3}{4}Culture: {5}<br>System: {6}<br>{7}<br>Memory: {8}<br>"
            + "Opened sessions: {9}<br>Terminal services: {10}<br><br>{11}<br><br>Application log: {12}<br>Application folder: {13}<br>";
    }
}
