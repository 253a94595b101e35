namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IUserNotificationService
    {
        void ShowStatusToolTip(string title, string message, Core.Graphics.IImage image);
    }
}
