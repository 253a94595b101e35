namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The buttons of a modal message.
    /// </summary>
    public enum DialogType
    {
        ButtonsOk = 0,
        Question = 1
    }
}
