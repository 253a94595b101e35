using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that adds a kind of session.
    /// </summary>
    public interface ISessionAddOn : IAddOn
    {
        IImage LargeImage { get; }

        bool SupportCredentialRepository { get; }

        bool SupportCredentials { get; }

        bool SupportEmbedded { get; }

        bool SupportExternal { get; }

        bool SupportPreConnect { get; }
    }
}
