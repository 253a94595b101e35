using System.Collections.Generic;
using Core.Graphics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Images and SVG texts of the application. The original artwork is not part of these sources: every named image
    /// is a blank placeholder drawn from <see cref="BlankSvg"/> by <see cref="SvgConverterService"/>, and every SVG
    /// name (those of <see cref="SvgNames"/>, the entry types') gives that same blank SVG. Custom SVGs added at run
    /// time are kept as given.
    /// </summary>
    public static class ImageResources
    {
        private const int LargeSize = 32;
        private const int SmallSize = 16;

        // Neutral color of the SVGs; a palette or a custom color replaces it.
        private const string NeutralColor = "#7F7F7F";

        private const string BlankSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 16 16\">"
            + "<rect width=\"16\" height=\"16\" fill=\"" + NeutralColor + "\" fill-opacity=\"0\"/></svg>";

        private static readonly Dictionary<string, string> CustomSvgs = new Dictionary<string, string>();
        private static readonly Dictionary<string, Image> Images = new Dictionary<string, Image>();

        public static ISvgConverterService SvgConverterService { get; set; }

        public static void AddCustomSvg(string name, string svg)
        {
            lock (CustomSvgs)
            {
                CustomSvgs[name] = svg;
            }
        }

        public static bool CustomImageContains(string name)
        {
            lock (CustomSvgs)
            {
                return name != null && CustomSvgs.ContainsKey(name);
            }
        }

        public static string GetCustomSvg(string name)
        {
            string svg = null;

            lock (CustomSvgs)
            {
                if (name != null)
                {
                    CustomSvgs.TryGetValue(name, out svg);
                }
            }

            return svg;
        }

        public static string GetCustomSvgRaw(string name, ImagePaletteType palette)
        {
            return ApplyColor(GetCustomSvg(name), GetPaletteColor(palette));
        }

        public static string GetCustomSvgRaw(string name, string colorHex)
        {
            return ApplyColor(GetCustomSvg(name), string.IsNullOrEmpty(colorHex) ? NeutralColor : "#" + colorHex.TrimStart('#'));
        }

        public static string GetSvgRaw(string name, ImagePaletteType palette)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            return ApplyColor(BlankSvg, GetPaletteColor(palette));
        }

        private static string ApplyColor(string svg, string color)
        {
            return string.IsNullOrEmpty(svg) ? svg : svg.Replace(NeutralColor, color);
        }

        private static string GetPaletteColor(ImagePaletteType palette)
        {
            switch (palette)
            {
                case ImagePaletteType.Primary:
                    return "#0068C3";
                case ImagePaletteType.Link:
                    return "#1A73E8";
                default:
                    return NeutralColor;
            }
        }

        private static Image GetImage(string name, int size)
        {
            lock (Images)
            {
                Image image;

                if (!Images.TryGetValue(name, out image) && SvgConverterService != null)
                {
                    image = SvgConverterService.Convert(BlankSvg, name, size);

                    if (image != null)
                    {
                        Images.Add(name, image);
                    }
                }

                return image;
            }
        }

        public static Image ContactDefaultLarge
        {
            get { return GetImage("ContactDefaultLarge", LargeSize); }
        }

        public static Image ContactDefaultSmall
        {
            get { return GetImage("ContactDefaultSmall", SmallSize); }
        }

        public static Image CredentialDefaultLarge
        {
            get { return GetImage("CredentialDefaultLarge", LargeSize); }
        }

        public static Image CredentialDefaultSmall
        {
            get { return GetImage("CredentialDefaultSmall", SmallSize); }
        }

        public static Image DashboardAzureLarge
        {
            get { return GetImage("DashboardAzureLarge", LargeSize); }
        }

        public static Image DashboardDODLarge
        {
            get { return GetImage("DashboardDODLarge", LargeSize); }
        }

        public static Image DashboardDPSLarge
        {
            get { return GetImage("DashboardDPSLarge", LargeSize); }
        }

        public static Image DashboardDropBoxLarge
        {
            get { return GetImage("DashboardDropBoxLarge", LargeSize); }
        }

        public static Image DashboardMariaDBLarge
        {
            get { return GetImage("DashboardMariaDBLarge", LargeSize); }
        }

        public static Image DashboardMySQLLarge
        {
            get { return GetImage("DashboardMySQLLarge", LargeSize); }
        }

        public static Image DashboardRDMOLarge
        {
            get { return GetImage("DashboardRDMOLarge", LargeSize); }
        }

        public static Image DashboardS3Large
        {
            get { return GetImage("DashboardS3Large", LargeSize); }
        }

        public static Image DashboardSFtpLarge
        {
            get { return GetImage("DashboardSFtpLarge", LargeSize); }
        }

        public static Image DashboardSQLServerLarge
        {
            get { return GetImage("DashboardSQLServerLarge", LargeSize); }
        }

        public static Image DashboardSQLiteLarge
        {
            get { return GetImage("DashboardSQLiteLarge", LargeSize); }
        }

        public static Image DashboardXmlLarge
        {
            get { return GetImage("DashboardXmlLarge", LargeSize); }
        }

        public static Image DataEntryAccountLarge
        {
            get { return GetImage("DataEntryAccountLarge", LargeSize); }
        }

        public static Image DataEntryAccountSmall
        {
            get { return GetImage("DataEntryAccountSmall", SmallSize); }
        }

        public static Image DataSourceDODLarge
        {
            get { return GetImage("DataSourceDODLarge", LargeSize); }
        }

        public static Image DataSourceDODSmall
        {
            get { return GetImage("DataSourceDODSmall", SmallSize); }
        }

        public static Image DataSourceDPSLarge
        {
            get { return GetImage("DataSourceDPSLarge", LargeSize); }
        }

        public static Image DataSourceDPSSmall
        {
            get { return GetImage("DataSourceDPSSmall", SmallSize); }
        }

        public static Image DataSourceDropBoxLarge
        {
            get { return GetImage("DataSourceDropBoxLarge", LargeSize); }
        }

        public static Image DataSourceDropBoxSmall
        {
            get { return GetImage("DataSourceDropBoxSmall", SmallSize); }
        }

        public static Image DataSourceMariaDBLarge
        {
            get { return GetImage("DataSourceMariaDBLarge", LargeSize); }
        }

        public static Image DataSourceMariaDBSmall
        {
            get { return GetImage("DataSourceMariaDBSmall", SmallSize); }
        }

        public static Image DataSourceMySQLLarge
        {
            get { return GetImage("DataSourceMySQLLarge", LargeSize); }
        }

        public static Image DataSourceMySQLSmall
        {
            get { return GetImage("DataSourceMySQLSmall", SmallSize); }
        }

        public static Image DataSourceRDMOLarge
        {
            get { return GetImage("DataSourceRDMOLarge", LargeSize); }
        }

        public static Image DataSourceRDMOSmall
        {
            get { return GetImage("DataSourceRDMOSmall", SmallSize); }
        }

        public static Image DataSourceS3Large
        {
            get { return GetImage("DataSourceS3Large", LargeSize); }
        }

        public static Image DataSourceS3Small
        {
            get { return GetImage("DataSourceS3Small", SmallSize); }
        }

        public static Image DataSourceSFtpLarge
        {
            get { return GetImage("DataSourceSFtpLarge", LargeSize); }
        }

        public static Image DataSourceSFtpSmall
        {
            get { return GetImage("DataSourceSFtpSmall", SmallSize); }
        }

        public static Image DataSourceSQLServerLarge
        {
            get { return GetImage("DataSourceSQLServerLarge", LargeSize); }
        }

        public static Image DataSourceSQLServerSmall
        {
            get { return GetImage("DataSourceSQLServerSmall", SmallSize); }
        }

        public static Image DataSourceSQLiteLarge
        {
            get { return GetImage("DataSourceSQLiteLarge", LargeSize); }
        }

        public static Image DataSourceSQLiteSmall
        {
            get { return GetImage("DataSourceSQLiteSmall", SmallSize); }
        }

        public static Image DataSourceXMLLarge
        {
            get { return GetImage("DataSourceXMLLarge", LargeSize); }
        }

        public static Image DataSourceXMLSmall
        {
            get { return GetImage("DataSourceXMLSmall", SmallSize); }
        }

        public static Image DocumentDefaultLarge
        {
            get { return GetImage("DocumentDefaultLarge", LargeSize); }
        }

        public static Image DocumentDefaultSmall
        {
            get { return GetImage("DocumentDefaultSmall", SmallSize); }
        }

        public static Image DocumentPDFLarge
        {
            get { return GetImage("DocumentPDFLarge", LargeSize); }
        }

        public static Image DocumentPDFSmall
        {
            get { return GetImage("DocumentPDFSmall", SmallSize); }
        }

        public static Image DocumentVisioLarge
        {
            get { return GetImage("DocumentVisioLarge", LargeSize); }
        }

        public static Image DocumentVisioSmall
        {
            get { return GetImage("DocumentVisioSmall", SmallSize); }
        }

        public static Image GroupFolderLarge
        {
            get { return GetImage("GroupFolderLarge", LargeSize); }
        }

        public static Image GroupFolderSmall
        {
            get { return GetImage("GroupFolderSmall", SmallSize); }
        }

        public static Image GroupRootLarge
        {
            get { return GetImage("GroupRootLarge", LargeSize); }
        }

        public static Image GroupRootSmall
        {
            get { return GetImage("GroupRootSmall", SmallSize); }
        }

        public static Image MacroScriptSessionToolLarge
        {
            get { return GetImage("MacroScriptSessionToolLarge", LargeSize); }
        }

        public static Image MacroScriptSessionToolSmall
        {
            get { return GetImage("MacroScriptSessionToolSmall", SmallSize); }
        }

        public static Image NoImageBlackSmall
        {
            get { return GetImage("NoImageBlackSmall", SmallSize); }
        }

        public static Image RibbonKeyboardRedirectLarge
        {
            get { return GetImage("RibbonKeyboardRedirectLarge", LargeSize); }
        }

        public static Image RibbonPrinterLarge
        {
            get { return GetImage("RibbonPrinterLarge", LargeSize); }
        }

        public static Image RibbonShareLarge
        {
            get { return GetImage("RibbonShareLarge", LargeSize); }
        }

        public static Image RibbonSyncLarge
        {
            get { return GetImage("RibbonSyncLarge", LargeSize); }
        }

        public static Image RibbonTemplateGroupLarge
        {
            get { return GetImage("RibbonTemplateGroupLarge", LargeSize); }
        }

        public static Image RibbonTemplateGroupSmall
        {
            get { return GetImage("RibbonTemplateGroupSmall", SmallSize); }
        }

        public static Image SectionDesktopSizeLarge
        {
            get { return GetImage("SectionDesktopSizeLarge", LargeSize); }
        }

        public static Image SectionDriveLarge
        {
            get { return GetImage("SectionDriveLarge", LargeSize); }
        }

        public static Image SectionHardwareLarge
        {
            get { return GetImage("SectionHardwareLarge", LargeSize); }
        }

        public static Image SectionMemoryLarge
        {
            get { return GetImage("SectionMemoryLarge", LargeSize); }
        }

        public static Image SectionNetworkLarge
        {
            get { return GetImage("SectionNetworkLarge", LargeSize); }
        }

        public static Image SectionProcessorLarge
        {
            get { return GetImage("SectionProcessorLarge", LargeSize); }
        }

        public static Image SectionSerialLarge
        {
            get { return GetImage("SectionSerialLarge", LargeSize); }
        }

        public static Image SectionSoundLarge
        {
            get { return GetImage("SectionSoundLarge", LargeSize); }
        }

        public static Image SectionStartUpLarge
        {
            get { return GetImage("SectionStartUpLarge", LargeSize); }
        }

        public static Image SectionUserLarge
        {
            get { return GetImage("SectionUserLarge", LargeSize); }
        }

        public static Image SectionVideoLarge
        {
            get { return GetImage("SectionVideoLarge", LargeSize); }
        }

        public static Image SessionAddOnLarge
        {
            get { return GetImage("SessionAddOnLarge", LargeSize); }
        }

        public static Image SessionAddOnSmall
        {
            get { return GetImage("SessionAddOnSmall", SmallSize); }
        }

        public static Image SessionAmmyyAdminLarge
        {
            get { return GetImage("SessionAmmyyAdminLarge", LargeSize); }
        }

        public static Image SessionAmmyyAdminSmall
        {
            get { return GetImage("SessionAmmyyAdminSmall", SmallSize); }
        }

        public static Image SessionAnyDeskLarge
        {
            get { return GetImage("SessionAnyDeskLarge", LargeSize); }
        }

        public static Image SessionAnyDeskSmall
        {
            get { return GetImage("SessionAnyDeskSmall", SmallSize); }
        }

        public static Image SessionAzureStorageLarge
        {
            get { return GetImage("SessionAzureStorageLarge", LargeSize); }
        }

        public static Image SessionAzureStorageSmall
        {
            get { return GetImage("SessionAzureStorageSmall", SmallSize); }
        }

        public static Image SessionExplorerLarge
        {
            get { return GetImage("SessionExplorerLarge", LargeSize); }
        }

        public static Image SessionExplorerSmall
        {
            get { return GetImage("SessionExplorerSmall", SmallSize); }
        }

        public static Image SessionLarge
        {
            get { return GetImage("SessionLarge", LargeSize); }
        }

        public static Image SessionSmall
        {
            get { return GetImage("SessionSmall", SmallSize); }
        }

        public static Image SessionVMwareVmrcConsoleLarge
        {
            get { return GetImage("SessionVMwareVmrcConsoleLarge", LargeSize); }
        }

        public static Image SessionVMwareVmrcConsoleSmall
        {
            get { return GetImage("SessionVMwareVmrcConsoleSmall", SmallSize); }
        }

        public static Image SessionWebDavLarge
        {
            get { return GetImage("SessionWebDavLarge", LargeSize); }
        }

        public static Image SessionWebDavSmall
        {
            get { return GetImage("SessionWebDavSmall", SmallSize); }
        }

        public static Image StatusConnectedLarge
        {
            get { return GetImage("StatusConnectedLarge", LargeSize); }
        }

        public static Image StatusConnectedSmall
        {
            get { return GetImage("StatusConnectedSmall", SmallSize); }
        }

        public static Image VPNCustomLarge
        {
            get { return GetImage("VPNCustomLarge", LargeSize); }
        }

        public static Image VPNCustomSmall
        {
            get { return GetImage("VPNCustomSmall", SmallSize); }
        }

        public static Image VPNSecureCRTLarge
        {
            get { return GetImage("VPNSecureCRTLarge", LargeSize); }
        }

        public static Image VPNSecureCRTSmall
        {
            get { return GetImage("VPNSecureCRTSmall", SmallSize); }
        }

        public static Image VPNTheGreenBowVPNLarge
        {
            get { return GetImage("VPNTheGreenBowVPNLarge", LargeSize); }
        }

        public static Image VPNTheGreenBowVPNSmall
        {
            get { return GetImage("VPNTheGreenBowVPNSmall", SmallSize); }
        }
    }
}
