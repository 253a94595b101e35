namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionStateType
    {
        Closed,
        Work,
        Readonly,
        LockEdit,
        CheckedOut
    }
}
