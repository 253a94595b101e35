namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Whether the users must log in with a second factor: never, when they choose to, or always (at every login).
    /// </summary>
    public enum TwoFactorUsageType
    {
        NotUsed = 0,
        Never = NotUsed,
        Optional = 1,
        Required = 2,
        Every = Required
    }
}
