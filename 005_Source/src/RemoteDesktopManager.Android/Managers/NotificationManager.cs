/*
 * Keeps a fixed set of notification descriptors and a list of the notifications currently gathered
 * from them. Refresh asks each descriptor, in registration order, for its notifications. It drops
 * any whose descriptor id is in the ignored list stored in the options, then raises
 * NotificationListChanged. IgnoreNotification records a descriptor id and rebuilds the list. Edit
 * opens the edit dialog for the notification's connection, and View hands the notification to its
 * descriptor.
 */
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class NotificationManager
    {
        /// <summary>
        /// Filled once in the static constructor; its order sets the order of notifications in each
        /// rebuilt list.
        /// </summary>
        private static readonly List<NotificationInfoDescriptor> mNotificationDescriptors = new List<NotificationInfoDescriptor>();
        /// <summary>
        /// Rebuilt from scratch by every Refresh; callers read it only through Count and List.
        /// </summary>
        private static readonly List<NotificationInfo> mNotificationInfoList = new List<NotificationInfo>();

        /// <summary>
        /// Raised with a null sender, since the class is static, after each completed rebuild.
        /// </summary>
        public static event EventHandler NotificationListChanged;

        public static int Count => mNotificationInfoList.Count;

        /// <summary>
        /// ToArray returns a new array, so callers can iterate it while Refresh clears and refills
        /// the underlying list.
        /// </summary>
        public static NotificationInfo[] List => mNotificationInfoList.ToArray();

        static NotificationManager()
        {

            mNotificationDescriptors.Add(new NotificationExpiredConnectionDescriptor());
            mNotificationDescriptors.Add(new NotificationTrialDescriptor());
            mNotificationDescriptors.Add(new NotificationExpiredWarrantyDescriptor());
            mNotificationDescriptors.Add(new NotificationExpiredSofwareRenewalDescriptor());
            mNotificationDescriptors.Add(new NotificationExpiredCreditCardDescriptor());
            mNotificationDescriptors.Add(new NotificationExpiredOnlineBackupDescriptor());

        }

        /// <summary>
        /// True only when the notification exists and ActionService allows editing the connection
        /// found by its ConnectionID.
        /// </summary>
        public static bool CanEdit(NotificationInfo notification)
        {
            if (notification == null)
                return false;
            return ActionService.CanEdit(ConnectionManager.FindConnection(notification.ConnectionID));
        }

        public static bool Edit(NotificationInfo notification)
        {
            var canClick = CanEdit(notification);
            if (canClick)
            {
                var connection = ConnectionManager.FindConnection(notification.ConnectionID);
                // The connection is saved back only when the dialog returns OK; any other result
                // leaves it unsaved and the method returns false.
                if (ActionService.EditConnection(connection) == DialogResult.OK)
                {
                    // The notification's SourceDestination is passed through to the save together
                    // with the current data source.
                    ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection, null, notification.SourceDestination);
                    return true;
                }
            }
            return false;
        }

        public static NotificationInfoDescriptor FindDescriptor(NotificationInfo notification)
        {
            if (notification == null)
                return null;

            return FindDescriptor(notification.DescriptorID);
        }

        /// <summary>
        /// Lowercases both ids before comparing, so "Trial" and "trial" find the same descriptor; a
        /// null or empty id returns null at once.
        /// </summary>
        public static NotificationInfoDescriptor FindDescriptor(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            foreach (var descriptor in mNotificationDescriptors)
            {
                if (descriptor.ID.ToLower() == id.ToLower())
                    return descriptor;
            }
            return null;
        }

        public static void IgnoreNotification(NotificationInfo notification)
        {
            if (notification == null)
                return;

            var notificationDescriptor = FindDescriptor(notification.DescriptorID);
            // Unknown descriptors, and those whose CanIgnore is false, leave both the options and
            // the list unchanged.
            if (notificationDescriptor == null || !notificationDescriptor.CanIgnore)
                return;

            // Stores the descriptor id rather than the single notification, so every notification
            // from that descriptor is hidden from then on.
            OptionManager.OptionExtension.IgnoredNotificationList.Add(notification.DescriptorID);

            // Rebuilds the list so the newly ignored entries drop out and listeners are told.
            Refresh();
        }


        public static bool IsIgnored(NotificationInfo notificationInfo)
        {
            if (notificationInfo == null)
                return false;
            // A match against any stored id is enough to hide the notification.
            foreach (var information in OptionManager.OptionExtension.IgnoredNotificationList)
            {
                if (StringUtils.AreCaseInsensitiveEquals(information, notificationInfo.DescriptorID))
                    return true;
            }
            return false;
        }

        public static void Refresh()
        {
            // Cleared before the readiness check, so when the connection manager is neither ready
            // nor offline the list ends up empty and no change event is raised.
            mNotificationInfoList.Clear();

            if (!ConnectionManager.IsReadyOrOffline)
                return;

            foreach (var notificationDescriptor in mNotificationDescriptors)
            {
                var notifications = notificationDescriptor.Refresh();

                // A descriptor returning null or an empty array adds nothing to the list.
                if (notifications.IsNullOrEmpty())
                    continue;

                for (var i = 0; i < notifications.Length; i++)
                {
                    var notification = notifications[i];

                    if(IsIgnored(notification))
                        continue;

                    mNotificationInfoList.Add(notification);               
                }     
            }

            OnNotificationListChanged(EventArgs.Empty);
        }

        private static void OnNotificationListChanged(EventArgs e)
        {
            NotificationListChanged?.Invoke(null, e);
        }

        public static bool View(NotificationInfo notification)
        {
            // When no registered descriptor matches, the method returns false; otherwise it
            // returns the descriptor's own View result.
            var notificationDescriptor = FindDescriptor(notification.DescriptorID);
            if (notificationDescriptor != null)
                return notificationDescriptor.View(notification);
            return false;
        }
    }
}
