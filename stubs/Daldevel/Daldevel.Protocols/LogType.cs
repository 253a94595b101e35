// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// The kind of a line of a client's command/reply log.
    /// </summary>
    public enum LogType
    {
        Command,
        Reply,
        Information,
        Error
    }
}
