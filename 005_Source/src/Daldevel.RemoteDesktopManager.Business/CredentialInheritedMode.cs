namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where a setting is resolved from: the entry itself, or (for an entry that inherits it) its parent folder.
    /// </summary>
    public enum CredentialInheritedMode
    {
        Default = 0,
        Inherited = 1
    }
}
