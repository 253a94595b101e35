// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// Where a client's connection stands.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }
}
