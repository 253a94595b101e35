namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.ShowConnectionStatusMessage.
    /// </summary>
    public class ConnectionStatusMessageResult
    {
        public bool Canceled { get; set; }

        public string Message { get; set; }
    }
}
