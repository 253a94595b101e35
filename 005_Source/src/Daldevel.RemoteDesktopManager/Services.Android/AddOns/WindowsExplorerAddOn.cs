/*
 * Defines an Explorer session add-on whose settings travel as an XML string that is read and
 * written through WindowsExplorerConfiguration. Each getter parses that string and returns one
 * field. Each setter parses it, changes one field and returns freshly serialized XML, so the
 * caller must keep the returned string because the input string is left unchanged. ConnectExternal
 * parses the same XML to pick a folder and hands it to the "open" command, falling back to the
 * user's Documents folder when remote use is requested or the folder does not exist.
 */
using Daldevel.RemoteDesktopManager.Business;
using System;
using System.Diagnostics;
using System.IO;

namespace RemoteDesktopManager.AddOn
{
    public class WindowsExplorerAddOn : BaseSessionAddOn4
    {
        public const string ADDON_ID = "{2B657353-30DC-411a-891D-8874E457F35F}";

        public override string AddOnDescription
        {
            get
            {
                return "Windows Explorer";
            }
        }

        public override System.Guid AddOnID
        {
            get
            {
                return new Guid("{2B657353-30DC-411a-891D-8874E457F35F}");
            }
        }

        public override string[] Keywords
        {
            get
            {
                return new string[1] { "Explorer" };
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionExplorerLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "Explorer";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionExplorerSmall;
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

        /// <summary>
        /// Wraps str with quote on both sides without escaping any quote already inside it; a null
        /// str acts as empty, so QuoteString(null) gives just two quote characters.
        /// </summary>
        public static string QuoteString(string str, string quote)
        {
            return quote + str + quote;
        }

        public static string QuoteString(string str)
        {
            return QuoteString(str, "\"");
        }

        public override Process ConnectExternal(string parameters)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);

            // Remote mode is not handled here: instead of failing, the user sees a not-supported
            // message and the local Documents folder opens.
            if (configuration.UseRemote)
            {
                Daldevel.RemoteDesktopManager.Kernel.UIService.ShowMessage(Daldevel.RemoteDesktopManager.Properties.UIResources.lblFeatureNotSupported);
                return Process.Start("open", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            }
            // Directory.Exists also returns false for a null or empty Folder, so those cases take
            // the Documents fallback too.
            if (Directory.Exists(configuration.Folder) == false)
            {
                return Process.Start("open", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            }

            // Quoting keeps a path with spaces as one argument, so /data/My Files becomes
            // "/data/My Files".
            string commande = QuoteString(configuration.Folder);

            return Process.Start("open", commande);
        }

        /// <summary>
        /// Adds nothing to the base implementation, which receives the parameters unchanged.
        /// </summary>
        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            return base.CreateEmbeddedFrame(parameters);
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        /// <summary>
        /// Each getter reparses the XML on every call, so reading several fields parses the string
        /// once per field.
        /// </summary>
        public override string GetDomain(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).Domain;
        }

        public override string GetHost(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).Host;
        }

        public override string GetPassword(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).Password;
        }

        public override string GetUserName(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).UserName;
        }

        public override string SetDomain(string parameters, string domain)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.Domain = domain;
            return configuration.ToXml();
        }

        /// <summary>
        /// The host value is written to Folder, the path that ConnectExternal later checks and
        /// opens.
        /// </summary>
        public override string SetHost(string parameters, string host)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.Folder = host;
            return configuration.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.Password = password;
            return configuration.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.UserName = userName;
            return configuration.ToXml();
        }
    }
}
