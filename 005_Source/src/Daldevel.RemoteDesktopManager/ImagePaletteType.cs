namespace Daldevel.RemoteDesktopManager
{
    public enum ImagePaletteType
    {
        Unspecified = 0,
        Default = Unspecified,
        Primary = 1,
        Link = 2
    }
}
