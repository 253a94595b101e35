// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// Where a transfer stands.
    /// </summary>
    public interface ITransferProgress
    {
        bool Completed { get; }
    }
}
