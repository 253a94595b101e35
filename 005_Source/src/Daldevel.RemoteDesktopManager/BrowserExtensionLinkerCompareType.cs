namespace Daldevel.RemoteDesktopManager
{
    public enum BrowserExtensionLinkerCompareType
    {
        Host,
        Url,
        RegularExpression
    }
}
