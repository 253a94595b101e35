namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A system message the user chose not to see again for a database, kept in the options.
    /// </summary>
    public class IgnoredSystemMessageInfo
    {
        /// <summary>
        /// For reading the options back.
        /// </summary>
        public IgnoredSystemMessageInfo()
        {
        }

        public IgnoredSystemMessageInfo(string dbid)
        {
            this.DBID = dbid;
        }

        public string DBID { get; set; }

        public string Message { get; set; }
    }
}
