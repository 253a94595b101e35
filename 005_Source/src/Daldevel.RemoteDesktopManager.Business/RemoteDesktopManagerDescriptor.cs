using Daldevel.RemoteDesktopManager.Shared;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The descriptor of Remote Desktop Manager itself (the host gives it when the running client is that application):
    /// its names, the names of its files and what it reports with.
    /// </summary>
    public class RemoteDesktopManagerDescriptor : ApplicationDescriptor
    {
        public RemoteDesktopManagerDescriptor()
        {
            ApplicationName = "Remote Desktop Manager";
            ApplicationNameNoSpace = "RemoteDesktopManager";
            ApplicationTag = "RDM";
            ApplicationType = ApplicationType.RemoteDesktopManager;
            ClientApplication = ApplicationType.RemoteDesktopManager;
            ClientPlatform = "Android";
            DefaultExtension = ".rdm";
            DefaultLayoutFileName = "Default.layout";
            ExecutableName = "RemoteDesktopManager";
            LicenseProductVersion = "RDMAndroid";
            LocalApplicationSubDirectory = "RemoteDesktopManager";
            OptionExtensionFileName = "RemoteDesktopManager.ext.cfg";
            OptionFileName = "RemoteDesktopManager.cfg";
            OptionLayoutFileName = "RemoteDesktopManager.layout";
            OptionQuickToolbarFileName = "RemoteDesktopManager.toolbar";
            TrackingCode = "daldevel.net";
            TrackingWebSite = "daldevel.net";
        }
    }
}
