using Daldevel.RemoteDesktopManager.Business;

namespace Core
{
    /// <summary>
    /// A notice with only a title, a message and an image.
    /// </summary>
    public class SimpleUserNotification : UserNotification
    {
    }
}
