/*
 * Passes subscription reads and saves to the security data source. Each call is gated on that
 * source existing, supporting email notifications, and ConnectionManager being ready. When any
 * check fails, the call returns null instead of a result.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class EmailNotificationManager
	{
		private static SecuritySubDataSource DataSource => SecurityManager.SecurityDataSource;

		public static bool IsSupported => DataSource.IsEmailNotificationSupported;

		public static Daldevel.RemoteDesktopManager.Business.Entities.SubscriptionEntity[] GetSubscriptions(Guid userId)
		{
			// The null check must come first, because IsSupported dereferences DataSource.
			if (DataSource == null || !IsSupported || !ConnectionManager.IsReady)
			{
				return null;
			}
			
			return DataSource.GetSubscriptions(userId);
		}

		public static Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
		{
			// The same guards as GetSubscriptions apply, so a null return can mean any of the
			// three checks failed.
			if (DataSource == null || !IsSupported || !ConnectionManager.IsReady)
			{
				return null;
			}
			
			return DataSource.SaveSubscriptions(subscriptions);
		}
	}
}
