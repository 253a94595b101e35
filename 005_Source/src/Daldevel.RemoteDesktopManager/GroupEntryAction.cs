namespace Daldevel.RemoteDesktopManager
{
    public enum GroupEntryAction
    {
        UseDefaultEncryption
    }
}
