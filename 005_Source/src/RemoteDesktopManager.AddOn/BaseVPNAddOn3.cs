using System;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Base of the VPN add-ons: identity, description, images and the opening and closing of the VPN.
    /// </summary>
    public abstract class BaseVPNAddOn3 : IVPNAddOn2
    {
        public abstract Guid AddOnID { get; }

        public abstract string Name { get; }

        public virtual string AddOnDescription
        {
            get { return string.Empty; }
        }

        public virtual IImage LargeImage
        {
            get { return null; }
        }

        public virtual IImage SmallImage
        {
            get { return null; }
        }

        /// <summary>Opens the VPN described by the add-on properties.</summary>
        public abstract VPNOpenResult Open(string properties);

        /// <summary>Closes the VPN; true when it is closed.</summary>
        public abstract bool Close(string vpnName, string properties);
    }
}
