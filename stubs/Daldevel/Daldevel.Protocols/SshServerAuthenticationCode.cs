// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// Why the user is asked whether to trust an SSH server's key.
    /// </summary>
    public enum SshServerAuthenticationCode
    {
        UnknownServer,
        ServerKeyChanged
    }
}
