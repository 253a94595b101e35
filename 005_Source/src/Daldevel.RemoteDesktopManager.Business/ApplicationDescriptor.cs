using Core.Graphics;
using Daldevel.Mobile.Android;
using Daldevel.RemoteDesktopManager.Shared;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the running application is: its kind, names, images, the names of its files and what it reports with.
    /// The client that runs (the host) gives it.
    /// </summary>
    public class ApplicationDescriptor : IApplicationDescriptor
    {
        public IImage ApplicationLarge { get; set; }

        public string ApplicationName { get; set; }

        public string ApplicationNameNoSpace { get; set; }

        public IImage ApplicationSmall { get; set; }

        public string ApplicationTag { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public ApplicationType ClientApplication { get; set; }

        public string ClientPlatform { get; set; }

        public string DefaultExtension { get; set; }

        public string DefaultLayoutFileName { get; set; }

        public string ExecutableName { get; set; }

        public string LicenseProductVersion { get; set; }

        public string LocalApplicationSubDirectory { get; set; }

        public string OptionExtensionFileName { get; set; }

        public string OptionFileName { get; set; }

        public string OptionLayoutFileName { get; set; }

        public string OptionQuickToolbarFileName { get; set; }

        public string TrackingCode { get; set; }

        public string TrackingWebSite { get; set; }
    }
}
