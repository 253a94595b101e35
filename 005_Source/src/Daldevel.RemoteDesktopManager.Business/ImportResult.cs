namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of an import.
    /// </summary>
    public class ImportResult
    {
        /// <summary>The entries imported.</summary>
        public Connection[] Connections { get; set; }
    }
}
