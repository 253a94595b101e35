// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// Asks the user whether to trust an SSH server, given its key fingerprint.
    /// </summary>
    public delegate SshServerAuthenticationResponse SshServerAuthenticationEventHandler(object sender, SshServerAuthenticationCode code, string fingerprint);
}
