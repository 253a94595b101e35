namespace Daldevel.RemoteDesktopManager.Enums
{
    /// <summary>
    /// How a searched text matches a value.
    /// </summary>
    public enum SearchItemText
    {
        Exactly = 0,
        BeginsWith = 1,
        EndsWith = 2,
        BeginsAndEndsWith = 3
    }
}
