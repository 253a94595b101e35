namespace Daldevel.RemoteDesktopManager
{
    public enum PromptForOfflinePassword
    {
        Never,
        Prompt,
        EveryoneOnce,
        AllowDaldevelDefaultPassword
    }
}
