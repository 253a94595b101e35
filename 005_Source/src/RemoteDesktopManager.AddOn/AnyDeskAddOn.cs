/*
 * Describes the AnyDesk session type as a Remote-category add-on that supports credentials and is
 * not embedded. Host and password live in an XML parameter string handled by AnyDeskConfiguration.
 * Each getter parses the string and reads one field. Each setter parses it, changes one field and
 * serializes the whole configuration again. The password is stored encrypted under ENCRYPTION_KEY.
 */
using System;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
    public class AnyDeskAddOn : BaseSessionAddOn4
    {
        public AnyDeskAddOn()
        {
        }

        public const string ADDON_ID = "{B87D1714-486A-43B5-BB5A-D5A432E5DEB5}";
        /// <summary>
        /// Passed as the key to AddOnServices.Encrypt and Decrypt whenever AnyDeskConfiguration
        /// reads or writes Password.
        /// </summary>
        internal const string ENCRYPTION_KEY = "AnyDesk";

        public override string AddOnDescription
        {
            get { return "AnyDesk"; }
        }

        public override Guid AddOnID
        {
            get { return new Guid("{B87D1714-486A-43B5-BB5A-D5A432E5DEB5}"); }
        }

        public override string AddOnVersion
        {
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get { return SessionAddOnConnectionCategory.Remote; }
        }

        public override IImage LargeImage
        {
            get { return ImageResources.SessionAnyDeskLarge; }
        }

        public override string Name
        {
            get { return "AnyDesk"; }
        }

        public override IImage SmallImage
        {
            get { return ImageResources.SessionAnyDeskSmall; }
        }

        public override bool SupportCredentialRepository
        {
            get { return true; }
        }

        public override bool SupportCredentials
        {
            get { return true; }
        }

        public override bool SupportEmbedded
        {
            get { return false; }
        }

        /// <summary>
        /// Asks for the connection log to be closed through the
        /// ConnectionLogCloseMode.ProcessObserver mode, since sessions are not embedded.
        /// </summary>
        public override ConnectionLogCloseMode SupportLogCloseExternal
        {
            get { return ConnectionLogCloseMode.ProcessObserver; }
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            // Returns null instead of throwing, unlike the AmmyyAdmin add-on.
            return null;
        }

        public override string GetHost(string parameters)
        {
            AnyDeskConfiguration c = AnyDeskConfiguration.FromXml(parameters);
            // FromXml can hand back null, so the caller then gets null instead of an exception.
            if(c != null)
            {
                return c.HostName;
            }

            return null;
        }

        public override string GetPassword(string parameters)
        {
            AnyDeskConfiguration c = AnyDeskConfiguration.FromXml(parameters);
            if (c != null)
            {
                // Reading Password decrypts EncryptedPassword, so the caller receives plain text.
                return c.Password;
            }

            return null;
        }

        public override string SetHost(string parameters, string host)
        {
            AnyDeskConfiguration c = AnyDeskConfiguration.FromXml(parameters);
            if (c == null)
            {
                // If the parameters cannot be turned into a configuration, they are returned
                // untouched and the new host is dropped.
                return parameters;
            }

            c.HostName = host;
            return c.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            AnyDeskConfiguration c = AnyDeskConfiguration.FromXml(parameters);
            if (c == null)
            {
                return parameters;
            }

            // Assigning Password runs Encrypt, so only EncryptedPassword reaches the XML written
            // next.
            c.Password = password;
            
            return c.ToXml();
        }
    }
}
