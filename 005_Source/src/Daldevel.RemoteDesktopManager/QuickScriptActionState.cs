namespace Daldevel.RemoteDesktopManager
{
    public enum QuickScriptActionState
    {
        None,
        Grayed,
        Enabled
    }
}
