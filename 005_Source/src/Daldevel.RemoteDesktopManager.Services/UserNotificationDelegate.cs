using Core;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// An observer of the notices posted to the user notification service.
    /// </summary>
    public delegate void UserNotificationDelegate(IUserNotification notification);
}
