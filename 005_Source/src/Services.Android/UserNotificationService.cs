/*
 * Keeps a set of notification callbacks and delivers each posted notification to every registered
 * callback. ShowStatusToolTip wraps a title, message and image in a SimpleUserNotification and
 * posts it the same way. Adding, removing and posting all lock the same set, so registration
 * changes on other threads wait until delivery finishes.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Services;
using UserNotification = Daldevel.RemoteDesktopManager.Business.UserNotification;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class UserNotificationService : IUserNotificationService
    {
        /// <summary>
        /// Being a HashSet, it keeps a delegate registered twice only once, so that delegate is
        /// called once per post and a single RemoveObserver unregisters it.
        /// </summary>
        private readonly HashSet<UserNotificationDelegate> _observers = new HashSet<UserNotificationDelegate>();

        public string ServiceName => "User Notification Service";

        public void AddObserver(UserNotificationDelegate notificationDelegate)
        {
            // A null delegate is ignored rather than stored.
            if (notificationDelegate != null)
            {
                lock (_observers)
                    _observers.Add(notificationDelegate);
            }
        }

        public void Post(Core.IUserNotification notification)
        {
            // Callbacks run synchronously on the posting thread while the lock is held, so a slow
            // callback delays every other Add, Remove or Post. Callback order follows the set's
            // unspecified enumeration order.
            lock (_observers)
                _observers.ForEach(cb => cb(notification));
        }

        public void RemoveObserver(UserNotificationDelegate notificationDelegate)
        {
            if (notificationDelegate != null)
            {
                // Removing a delegate that was never added leaves the set unchanged.
                lock (_observers)
                    _observers.Remove(notificationDelegate);
            }
        }

        public void ShowStatusToolTip(string title, string message, Core.Graphics.IImage image)
        {
            Post(new Core.SimpleUserNotification()
            {
              Title = title,
              Message = message,
              Image = image
            });
        }
    }
}
