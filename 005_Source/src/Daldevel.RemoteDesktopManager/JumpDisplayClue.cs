namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How an entry opened through a jump host is marked.
    /// </summary>
    public enum JumpDisplayClue
    {
        None = 0
    }
}
