namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What happens to a password that doesn't follow the complexity, once inheritance is resolved.
    /// </summary>
    public enum PasswordComplexityValidation
    {
        None = 0,
        Warning = 1,
        Required = 2
    }
}
