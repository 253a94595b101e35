namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the content of a document entry is.
    /// </summary>
    public enum DocumentDataMode
    {
        Database = 0,
        FromFile = 1
    }
}
