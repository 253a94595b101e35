/*
 * Sends usage events to an analytics client, but only when the consent check allows it. Initialize
 * fills the shared EventInfosGlobalSettings with application, install, device and platform details
 * that later events read, so it must run before any event is added. Client errors are written to
 * the log rather than thrown.
 */
using Daldevel.Analytics;
using Daldevel.Analytics.ErrorHandling;
using Daldevel.Analytics.EventInfos;
using Daldevel.Analytics.EventInfos.DataSource;
using Daldevel.Analytics.EventInfos.System;
using Daldevel.Utils.Android;
using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AnalyticsManager
    {
        private static readonly AnalyticsClient Client = new AnalyticsClient(
            new AnalyticsConfiguration(AuthenticationEncodedKey, ApplicationID, new AnalyticsErrorHandler()));

        /// <summary>
        /// Passes analytics client failures to the application log, keeping only the exception
        /// message.
        /// </summary>
        private class AnalyticsErrorHandler : IErrorHandler
        {
            public void HandleError(AnalyticsException ex)
            {
                LogManager.LogError(ex.Message);
            }
        }

        private const string AuthenticationEncodedKey = "YOUR_ANALYTICS_AUTHENTICATION_KEY";
        private const string ApplicationID = "YOUR_ANALYTICS_APPLICATION_ID";

        /// <summary>
        /// Evaluated on every add, so a change to ShareUsageData applies from the next event
        /// onward; when IsRemoteDesktopManager is false, the result is IsDaldevelAccount alone.
        /// </summary>
        public static bool CanAddEvent => ApplicationManager.IsRemoteDesktopManager ? OptionManager.Options.ShareUsageData : ApplicationManager.IsDaldevelAccount;

        public static void AddApplicationStartEvent()
        {
            // Relies on Initialize having set DeviceEventInfo in the global settings.
            AddGeneralEvent(new GeneralEventInfo(EventInfosGlobalSettings.DeviceEventInfo, GeneralEventType.ApplicationStart));
        }

        public static void AddDataSourceEvent(DataSourceEventInfo eventInfo)
        {
            if (!CanAddEvent)
                return;

            Client.AddDataSourceEvent(eventInfo);
        }

        public static void AddGeneralEvent(GeneralEventInfo eventInfo)
        {
            if (!CanAddEvent)
                return;

            Client.AddGeneralEvent(eventInfo);
        }

        public static void Initialize()
        {
            EventInfosGlobalSettings.ApplicationEventInfo = new ApplicationEventInfo(ApplicationType.DaldevelAccountAndroid, ApplicationUtils.VersionName, string.Empty);
            // Guid.Parse throws FormatException if the stored install ID is not a valid GUID, and
            // Initialize then stops before the device and platform details are set.
            EventInfosGlobalSettings.InstallID = Guid.Parse(ApplicationUtils.ApplicationInstallUniqueID);
            EventInfosGlobalSettings.DeviceEventInfo = GetDeviceEventInfo();
            EventInfosGlobalSettings.PlatformEventInfo = new PlatformEventInfo(PlatformType.Android, Android.OS.Build.VERSION.Sdk);
        }

        private static DeviceEventInfo GetDeviceEventInfo()
        {
            // The list always starts with the two legacy ABI fields; on API 21 and later each
            // SupportedAbis entry is appended without removing duplicates, so one ABI can appear
            // twice.
            var supportedAbiestList = new List<string> {Android.OS.Build.CpuAbi, Android.OS.Build.CpuAbi2};

            if ((int) Android.OS.Build.VERSION.SdkInt >= 21)
            {
                foreach (string supportedAbi in Android.OS.Build.SupportedAbis)
                {
                    supportedAbiestList.Add(supportedAbi);
                }
            }

            AndroidDeviceEventInfo deviceEventInfo = new AndroidDeviceEventInfo(Android.OS.Build.Manufacturer, Android.OS.Build.Model, Android.OS.Build.Product, supportedAbiestList.ToArray());
            return new DeviceEventInfo(deviceEventInfo);
        }
    }
}
