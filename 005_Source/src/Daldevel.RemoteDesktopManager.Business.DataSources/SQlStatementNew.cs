namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// SQL statements shared by the database data sources, in the columns their readers expect.
    /// </summary>
    public static class SQlStatementNew
    {
        /// <summary>
        /// The root entry of the data source (its connection type is <see cref="ConnectionType.RootConnection"/>).
        /// </summary>
        public static string GetConnectionRoot =>
            "SELECT ID, Data AS Value, 0 AS AttachmentCount, 0 AS AttachmentPrivateCount, 0 AS TodoOpenCount, 0 AS HandbookCount,"
            + " SecurityGroupID AS Connection_OverrideFolderRepositorySecurity FROM Connection WHERE ConnectionType = "
            + (int)ConnectionType.RootConnection;
    }
}
