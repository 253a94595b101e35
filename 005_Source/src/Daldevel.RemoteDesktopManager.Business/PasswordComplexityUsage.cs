namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How an entry applies the password complexity: as its folder does, not at all, as a warning, or as a requirement.
    /// </summary>
    public enum PasswordComplexityUsage
    {
        Inherited = 0,
        None = 1,
        Warning = 2,
        Required = 3
    }
}
