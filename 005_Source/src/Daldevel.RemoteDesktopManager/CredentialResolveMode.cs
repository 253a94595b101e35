namespace Daldevel.RemoteDesktopManager
{
    public enum CredentialResolveMode
    {
        Default,
        Undefined,
        Auto,
        Automatic,
        CheckGroup,
        IgnoreConnectionCredential,
        UseForcePasswordIfNeeded,
        OnlyIfUsingConnectionCredentials,
        ImmediateResolveWithoutServer,
        AlwaysAsk,
        Login
    }
}
