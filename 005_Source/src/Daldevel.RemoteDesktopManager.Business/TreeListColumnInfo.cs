namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A column of the entry tree, as kept in the options.
    /// </summary>
    public class TreeListColumnInfo
    {
    }
}
