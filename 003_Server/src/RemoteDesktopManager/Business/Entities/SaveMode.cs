namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// What saving an item does to it.
    /// </summary>
    public enum SaveMode
    {
        Add,
        Edit,
        Delete
    }
}
