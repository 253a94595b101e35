namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// Presence of a chat peer (fnChatOnSync).
    /// </summary>
    public enum NowChatStatus
    {
    }
}
