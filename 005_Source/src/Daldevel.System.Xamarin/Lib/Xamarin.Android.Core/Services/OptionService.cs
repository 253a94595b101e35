/*
 * Adapts the application's stored options to the IOptionService interface. Almost every member
 * reads, and some also write, a property of OptionManager.Options or OptionManager.OptionExtension
 * at the moment it is called. Nothing is cached here, so callers always see what those shared
 * objects currently hold. A handful of members ignore stored options and return fixed constants
 * instead. LoadOptions and SaveOptions simply forward to OptionManager, and the class keeps no
 * state of its own.
 */
using RemoteDesktopManager.AddOn.Common;
using Core.Platform;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class OptionService : IOptionService
    {
        public bool AllowTabArrangement => OptionManager.Options.AllowTabArrangement;

        public bool AllowTabUndocking => OptionManager.Options.AllowTabUndocking;

        /// <summary>
        /// Fixed at true; stored options are never consulted, so changing them has no effect on
        /// this value.
        /// </summary>
        public bool ARDUseOpenGL => true;

        public bool CheckForUpdateIncludeBeta => OptionManager.Options.CheckForUpdateIncludeBeta;

        public AutoUpdateType CheckForUpdateType => OptionManager.Options.CheckForUpdateType;

        public int CommandLineCodePage => OptionManager.Options.CommandLineCodePage;

        /// <summary>
        /// The setter assigns straight onto the shared options object, with no validation or null
        /// check in this class.
        /// </summary>
        public string[] ConnectionStatusReportSelectedStatusIDs
        {
            get { return OptionManager.Options.ConnectionStatusReportSelectedStatusIDs; }
            set { OptionManager.Options.ConnectionStatusReportSelectedStatusIDs = value; }
        }

        public ConnectionCopyParameters CopyOptionParameters
        {
            get { return OptionManager.Options.CopyOptionParameters; }
            set { OptionManager.Options.CopyOptionParameters = value; }
        }

        public bool CopyOptionResolveVariables
        {
            get { return OptionManager.Options.CopyOptionResolveVariables; }
            set { OptionManager.Options.CopyOptionResolveVariables = value; }
        }

        public FtpApplication DefaultFtpApplication => OptionManager.Options.DefaultFtpApplication;

        public WebBrowserApplication DefaultLogMeInApplication => OptionManager.Options.DefaultLogMeInApplication;

        public bool DefaultOpenEmbedded => OptionManager.Options.DefaultOpenEmbedded;

        public VNCType DefaultVNCApplication => OptionManager.Options.DefaultVNCApplication;

        public VNCSelectDisplayMode DefaultVNCSelectDisplayMode => OptionManager.Options.DefaultVNCSelectDisplayMode;

        public WebBrowserApplication DefaultWebBrowserApplication => OptionManager.Options.DefaultWebBrowserApplication;

        /// <summary>
        /// Hard-coded true, like ARDUseOpenGL and WaykUseOpenGL; no stored option is read.
        /// </summary>
        public bool DisableAppleScript => true;

        public bool DisableExecuteTypingMacroBalloon => OptionManager.Options.DisableExecuteTypingMacroBalloon;

        /// <summary>
        /// Always false, as is DisableRibbonMac, regardless of what the stored options contain.
        /// </summary>
        public bool DisableFooterMac => false;

        public bool DisableMultiThreadLoading
        {
            get => OptionManager.Options.DisableMultiThreadLoading;
            set => OptionManager.Options.DisableMultiThreadLoading = value;
        }

        public bool DisableRibbonMac => false;

        public RDPEngineMac EngineMac => OptionManager.Options.EngineMac;

        public bool EnsurePasswordVaultManagerPresent => OptionManager.Options.EnsurePasswordVaultManagerPresent;

        public FreeRDPCodecLevel FreeRDPCodecLevel => OptionManager.Options.FreeRDPCodecLevel;

        public FreeRDPGatewayTransport FreeRDPGatewayTransport => OptionManager.Options.FreeRDPGatewayTransport;

        public string GoogleAuthenticatorAccountNameOverride => OptionManager.Options.GoogleAuthenticatorAccountNameOverride;

        /// <summary>
        /// Read from OptionManager.OptionExtension rather than Options, as are SelectHostByOption
        /// and VNCUseOpenGL.
        /// </summary>
        public string HttpBrowserLinkerApplicationKey => OptionManager.OptionExtension.HttpBrowserLinkerApplicationKey;

        public int KeePassDelay => OptionManager.Options.KeePassDelay;

        public int LogMeInProcessTime => OptionManager.Options.LogMeInProcessTime;

        public int MRUPasswordPatternMaxItem => OptionManager.Options.MRUPasswordPatternMaxItem;

        public int NotificationExpiringDays
        {
            get => OptionManager.Options.NotificationExpiringDays;
            set => OptionManager.Options.NotificationExpiringDays = value;
        }

        public int NotificationExpiringPassportDays
        {
            get => OptionManager.Options.NotificationExpiringPassportDays;
            set => OptionManager.Options.NotificationExpiringPassportDays = value;
        }

        public int NotificationExpiringSoftwareRenewalDays
        {
            get => OptionManager.Options.NotificationExpiringSoftwareRenewalDays;
            set => OptionManager.Options.NotificationExpiringSoftwareRenewalDays = value;
        }

        public int NotificationExpiringWarrantyDays
        {
            get => OptionManager.Options.NotificationExpiringWarrantyDays;
            set => OptionManager.Options.NotificationExpiringWarrantyDays = value;
        }

        public OfflineSecurity OfflineSecurity => OptionManager.Options.OfflineSecurity;

        /// <summary>
        /// Hands out the extension object itself, so callers can reach members that are not wrapped
        /// here.
        /// </summary>
        public Business.Options.OptionExtension OptionExtension => OptionManager.OptionExtension;

        /// <summary>
        /// Returns the whole shared options object as IOption, so writes made through it skip these
        /// wrappers but land in the same object the wrappers read.
        /// </summary>
        public IOption Options => OptionManager.Options;

        public PingConnectionMethod PingConnectionMethod
        {
            get => OptionManager.Options.PingConnectionMethod;
            set => OptionManager.Options.PingConnectionMethod = value;
        }


        public int PingTimeout
        {
            get => OptionManager.Options.PingTimeout;
            set => OptionManager.Options.PingTimeout = value;
        }

        public string RDPApplicationPathOverride => OptionManager.Options.RDPApplicationPathOverride;

        /// <summary>
        /// No custom proxy is ever reported: the host is always null, the port always -1, and
        /// RemoteToolsMode always Disabled.
        /// </summary>
        public string RemoteToolsCustomProxyServerHost => null;

        public int RemoteToolsCustomProxyServerPort => -1;

        public bool RDPSmartSizingStreched => OptionManager.Options.RDPSmartSizingStreched;

        public RemoteCommandMode RemoteToolsMode => RemoteCommandMode.Disabled;

        public ScreenConnectVersion ScreenConnectVersion => OptionManager.Options.ScreenConnectVersion;

        /// <summary>
        /// Although named without the suffix, both get and set go to SelectHostByOptionMac on the
        /// extension object.
        /// </summary>
        public HostValue SelectHostByOption
        {
            get => OptionManager.OptionExtension.SelectHostByOptionMac;
            set => OptionManager.OptionExtension.SelectHostByOptionMac = value;
        }

        /// <summary>
        /// A constant identifier from AddOnConstants, independent of any option value.
        /// </summary>
        public string ServiceName => AddOnConstants.ServiceNameOptionService;

        public int ServicesSearchTimeout => OptionManager.Options.ServicesSearchTimeout;

        public bool ShowTabsOnUndockedWindows => OptionManager.Options.ShowTabsOnUndockedWindows;

        public bool UseOpenGL => OptionManager.Options.UseOpenGL;

        public bool UseSecretServerLegacyInterface => OptionManager.Options.UseSecretServerLegacyInterface;

        /// <summary>
        /// Unlike UseOpenGL, which reads Options, this value comes from UseOpenGL_VNCMac on the
        /// extension object.
        /// </summary>
        public bool VNCUseOpenGL => OptionManager.OptionExtension.UseOpenGL_VNCMac;

        public bool WaykUseOpenGL => true;

        /// <summary>
        /// The level comparison is left entirely to the options object; no logic lives here.
        /// </summary>
        public bool IsDebugLevel(DebugLevel level)
        {
            return OptionManager.Options.IsDebugLevel(level);
        }

        /// <summary>
        /// Forwards to OptionManager; because the members above read OptionManager on every access,
        /// whatever it loads shows up on their next read.
        /// </summary>
        public void LoadOptions()
        {
            OptionManager.LoadOptions();
        }

        public void SaveOptions()
        {
            OptionManager.SaveOptions();
        }
    }
}
