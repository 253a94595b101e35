namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Whether a comment is asked when an entry is checked out.
    /// </summary>
    public enum CheckOutCommentMode
    {
        Default = 0,
        Dynamic = 1
    }
}
