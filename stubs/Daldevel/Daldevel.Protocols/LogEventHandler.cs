// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    public delegate void LogEventHandler(object sender, LogType type, string text);
}
