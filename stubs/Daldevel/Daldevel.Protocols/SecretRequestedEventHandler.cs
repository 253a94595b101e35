// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// Asks the user for a secret the client lacks (password, key passphrase, proxy password).
    /// </summary>
    public delegate SecretString SecretRequestedEventHandler(object sender);
}
