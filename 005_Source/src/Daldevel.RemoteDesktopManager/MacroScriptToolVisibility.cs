namespace Daldevel.RemoteDesktopManager
{
    public enum MacroScriptToolVisibility
    {
        Default
    }
}
