namespace Daldevel.RemoteDesktopManager.Business.Database.RDMS.WS
{
    /// <summary>
    /// Queries on the database of an RDM Server.
    /// </summary>
    public static class StructureDB
    {
        /// <summary>
        /// Reads the schema version: fails when the database is not an RDM Server database or cannot be read.
        /// </summary>
        public const string DevQuerySelect = "SELECT DatabaseVersion FROM DatabaseInfo";
    }
}
