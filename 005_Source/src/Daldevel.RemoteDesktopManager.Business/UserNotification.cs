using Core;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the notices posted to the observers of the user notification service.
    /// </summary>
    public abstract class UserNotification : IUserNotification
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public IImage Image { get; set; }
    }
}
