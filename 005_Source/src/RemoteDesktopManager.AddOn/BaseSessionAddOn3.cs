using System;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Base of the session add-ons: identity, description, images, what the session supports and how its host is
    /// read from and written to the add-on parameters.
    /// </summary>
    public abstract class BaseSessionAddOn3 : ISessionAddOn
    {
        public abstract Guid AddOnID { get; }

        public abstract string Name { get; }

        public virtual string AddOnDescription
        {
            get { return string.Empty; }
        }

        public virtual string AddOnVersion
        {
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }

        public virtual string[] Keywords
        {
            get { return new string[0]; }
        }

        public virtual IImage LargeImage
        {
            get { return null; }
        }

        public virtual IImage SmallImage
        {
            get { return null; }
        }

        public virtual SessionAddOnConnectionCategory ConnectionCategory
        {
            get { return default(SessionAddOnConnectionCategory); }
        }

        public virtual bool SupportCredentialRepository
        {
            get { return false; }
        }

        public virtual bool SupportCredentials
        {
            get { return false; }
        }

        public virtual bool SupportEmbedded
        {
            get { return false; }
        }

        /// <summary>A session add-on opens its sessions outside the application unless it says otherwise.</summary>
        public virtual bool SupportExternal
        {
            get { return true; }
        }

        public virtual bool SupportPreConnect
        {
            get { return false; }
        }

        public abstract ISessionEditorUserControl CreateEditor();

        /// <summary>Host held by the add-on parameters.</summary>
        public virtual string GetHost(string parameters)
        {
            return string.Empty;
        }

        /// <summary>Returns the add-on parameters with the host changed.</summary>
        public virtual string SetHost(string parameters, string host)
        {
            return parameters;
        }
    }
}
