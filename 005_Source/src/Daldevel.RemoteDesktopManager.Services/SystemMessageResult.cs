namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.ShowSystemMessage.
    /// </summary>
    public class SystemMessageResult
    {
        public bool DontShowMessageAgain { get; set; }
    }
}
