namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionEventType
    {
        None,
        Default,
        CommandLine,
        Macro,
        Script,
        Prompt,
        CopyToClipboard
    }
}
