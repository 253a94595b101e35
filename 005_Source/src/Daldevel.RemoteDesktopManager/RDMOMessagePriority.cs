namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How a message of the online service is shown at login: an error for a high priority, a notice otherwise.
    /// </summary>
    public enum RDMOMessagePriority
    {
        Normal = 0,
        High = 1
    }
}
