namespace Daldevel.RemoteDesktopManager
{
    public enum HtmlExportAppearance
    {
        Classic,
        Light,
        Dark
    }
}
