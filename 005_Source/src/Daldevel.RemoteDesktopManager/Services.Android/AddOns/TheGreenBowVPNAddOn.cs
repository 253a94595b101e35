/*
 * Describes a VPN add-on by its identity and display data, while every operation that would reach
 * a VPN client is inert here. The path properties return empty strings, GetConnections returns an
 * empty list, and Open and Close throw PlatformNotSupportedException. Callers can list and show
 * the add-on, but any attempt to connect or disconnect ends in an exception.
 */
using System;
using System.Collections.Generic;

namespace RemoteDesktopManager.AddOn
{
    public class TheGreenBowVPNAddOn : BaseVPNAddOn3
    {
        /// <summary>
        /// Holds the same GUID text that AddOnID parses, so the two must be changed together to
        /// keep the add-on's identity consistent.
        /// </summary>
        public const string ADDON_ID = "{8EF45E41-D957-43a9-9B12-07EB6C07665F}";
        const string APPLICATION_NAME = "TheGreenBow IPSEC VPN Client";

        /// <summary>
        /// Like the other three path properties, this yields an empty string rather than null.
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                return "";
            }
        }

        public static string InstallationPath
        {
            get
            {
                return "";
            }
        }

        public static string TempConnectionPath
        {
            get
            {
                return "";
            }
        }

        public static string TempFileName
        {
            get
            {
                return "";
            }
        }

        public override string AddOnDescription
        {
            get
            {
                return "VPN TheGreenBow IPSEC connection";
            }
        }

        public override System.Guid AddOnID
        {
            get
            {
                return new Guid("{8EF45E41-D957-43a9-9B12-07EB6C07665F}");
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.VPNTheGreenBowVPNLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "TheGreenBow VPN";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.VPNTheGreenBowVPNSmall;
            }
        }

        /// <summary>
        /// Ignores both arguments and builds a fresh empty list on each call, so a caller may add
        /// to the result without touching shared state.
        /// </summary>
        public static List<string> GetConnections(string encryptedPassword, bool forceRefresh)
        {
            return new List<string>();
        }

        public override bool Close(string vpnName, string properties)
        {
            throw new PlatformNotSupportedException();
        }

        public override VPNOpenResult Open(string properties)
        {
            throw new PlatformNotSupportedException();
        }
    }
}
