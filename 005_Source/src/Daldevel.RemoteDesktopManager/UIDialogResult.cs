namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The answer to a yes/no/cancel question asked of the user.
    /// </summary>
    public enum UIDialogResult
    {
        Yes = 0,
        No = 1,
        Cancel = 2
    }
}
