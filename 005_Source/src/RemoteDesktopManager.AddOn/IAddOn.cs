using System;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// What every add-on (session, VPN, import, session tool, data entry, ...) tells the application about itself.
    /// </summary>
    public interface IAddOn
    {
        Guid AddOnID { get; }

        string Name { get; }

        IImage SmallImage { get; }
    }
}
