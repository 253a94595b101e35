namespace Daldevel.RemoteDesktopManager
{
    public enum VPNMode
    {
        Default,
        None,
        Inherit,
        UseSettingsFromHierarchy,
        Manual,
        AlwaysConnect,
        Prompt,
        ConnectThenPrompt,
        DetectNetworkAdapter,
        Legacy
    }
}
