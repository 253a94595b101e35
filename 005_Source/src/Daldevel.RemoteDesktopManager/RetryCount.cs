namespace Daldevel.RemoteDesktopManager
{
    public enum RetryCount
    {
        NotSet = 0,
        Infinite = int.MaxValue
    }
}
