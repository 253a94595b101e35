namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A view of the entries (the main form of the host): its current folder and its selection.
    /// </summary>
    public interface IConnectionSource
    {
        string CurrentGroup { get; }

        void SelectConnections(Connection[] connections);
    }
}
