namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// No internet access to reach the data source.
    /// </summary>
    public class NoInternetException : TryGoOfflineException
    {
        public NoInternetException()
        {
        }
    }
}
