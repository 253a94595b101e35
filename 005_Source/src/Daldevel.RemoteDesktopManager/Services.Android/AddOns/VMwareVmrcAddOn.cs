/*
 * Registers a VMware remote console session add-on by its identity, display images, connection
 * category and capability flags. It reports credentials, the credential repository, and embedded
 * and external use as supported, and pre-connect as not supported. It names vSphereClient as the
 * default console type and exposes two static console-type arrays through read-only properties.
 * Creating its editor throws PlatformNotSupportedException, so the add-on can be listed and its
 * flags read but not edited here.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Reflection;

namespace RemoteDesktopManager.AddOn
{
    public class VMwareVmrcAddOn : BaseSessionAddOn4
    {
        public const string ADDON_ID = "0a58565b-e319-44ad-96ae-eeaf851ded46";
        public const string ADDON_NAME = "VMWare Remote Console";

        /// <summary>
        /// The DeprecatedConsoleTypes getter returns this array reference itself, not a copy, so
        /// any element a caller changes is changed for every other caller.
        /// </summary>
        private static readonly Daldevel.RemoteDesktopManager.VMWareConsoleType[] deprecatedConsoleTypes;

        /// <summary>
        /// Shared in the same way as deprecatedConsoleTypes, through HiddenConsoleTypes.
        /// </summary>
        private static readonly Daldevel.RemoteDesktopManager.VMWareConsoleType[] hiddenConsoleTypes;

        public static Daldevel.RemoteDesktopManager.VMWareConsoleType DefaultConsoleType
        {
            get
            {
                return Daldevel.RemoteDesktopManager.VMWareConsoleType.vSphereClient;
            }
        }

        public static Daldevel.RemoteDesktopManager.VMWareConsoleType[] DeprecatedConsoleTypes
        {
            get
            {
                return VMwareVmrcAddOn.deprecatedConsoleTypes;
            }
        }

        public static Daldevel.RemoteDesktopManager.VMWareConsoleType[] HiddenConsoleTypes
        {
            get
            {
                return VMwareVmrcAddOn.hiddenConsoleTypes;
            }
        }

        public override string AddOnDescription
        {
            get
            {
                return "VMWare Remote Console";
            }
        }

        public override Guid AddOnID
        {
            get
            {
                // Parses the same text as ADDON_ID; a Guid compares by value, so the new instance
                // made on each read equals the others.
                return new Guid("0a58565b-e319-44ad-96ae-eeaf851ded46");
            }
        }

        public override string AddOnVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.VMWare;
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return ImageResources.SessionVMwareVmrcConsoleLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "VMWare Remote Console";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return ImageResources.SessionVMwareVmrcConsoleSmall;
            }
        }

        public override bool SupportCredentialRepository
        {
            get
            {
                return true;
            }
        }

        public override bool SupportCredentials
        {
            get
            {
                return true;
            }
        }

        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        public override bool SupportExternal
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Pre-connect is the only capability flag overridden here that returns false; the other
        /// Support flags all return true.
        /// </summary>
        public override bool SupportPreConnect
        {
            get
            {
                return false;
            }
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }
    }
}
