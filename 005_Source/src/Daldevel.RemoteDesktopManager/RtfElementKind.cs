namespace Daldevel.RemoteDesktopManager
{
    public enum RtfElementKind
    {
        Tag,
        Text
    }
}
