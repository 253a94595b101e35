using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A kind of notification: finds what it notifies (<see cref="Refresh"/>) and shows it (<see cref="View"/>).
    /// </summary>
    public abstract class NotificationInfoDescriptor
    {
        public abstract string ID { get; }

        public virtual bool CanIgnore => true;

        public abstract NotificationInfo[] Refresh();

        /// <summary>Opens the entry the notification is about.</summary>
        public virtual bool View(NotificationInfo notification)
        {
            var connection = notification == null ? null : ConnectionManager.FindConnection(notification.ConnectionID);
            if (connection == null)
            {
                return false;
            }

            Kernel.ActionService.EditConnection(connection);
            return true;
        }

        /// <summary>One notification for each loaded entry that <paramref name="isNotified"/> picks.</summary>
        protected NotificationInfo[] FindEntries(Func<Connection, bool> isNotified)
        {
            return (ConnectionManager.ConnectionsCache ?? new Connection[0])
                .Where(c => c != null && isNotified(c))
                .Select(c => new NotificationInfo { ConnectionID = c.ID, DescriptorID = ID })
                .ToArray();
        }

        /// <summary>Whether the date is passed or falls within the given number of days.</summary>
        protected static bool IsExpiring(DateTime? date, int days)
        {
            return date.HasValue && date.Value <= DateTime.Now.AddDays(Math.Max(0, days));
        }
    }
}
