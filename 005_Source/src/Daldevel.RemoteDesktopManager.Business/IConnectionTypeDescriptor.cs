using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of entry: its identity, its images and whether it is supported here.
    /// </summary>
    public interface IConnectionTypeDescriptor : ITypeDescriptor
    {
        string TypeID { get; }

        string Name { get; }

        string[] ConnectionSubTypeValues { get; }

        IImage DefaultLargeImage { get; }

        IImage DefaultSmallImage { get; }

        InstallationPathInfo[] InstallationPathInfos { get; }

        bool IsSupported { get; }

        bool IsOfType(object typeValue, string subType);

        IImage GetLargeImage(string subType);

        IImage GetSmallImage(string subType);
    }
}
