namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a status does to the entry: a locked entry can only be used by the user who locked it.
    /// </summary>
    public enum ConnectionStatusBehavior
    {
        Default,
        Warning,
        Disabled,
        Locked
    }
}
