using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// IsInternetConnected reads PingManager on every access, so this class never caches the
    /// connection state.
    /// </summary>
    public static class NetworkHelper
    {
        #region Properties

        /// <summary>
        /// Return if the device is connected to Internet
        /// https://docs.microsoft.com/en-us/dotnet/api/xamarin.essentials.connectivity
        /// https://docs.microsoft.com/en-us/xamarin/essentials/connectivity
        /// </summary>
        public static bool IsInternetConnected => PingManager.HasActiveInternetConnection;

        #endregion
    }
}
