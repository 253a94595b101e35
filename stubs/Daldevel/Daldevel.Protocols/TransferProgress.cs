// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// Where a transfer stands; a new one is a transfer not completed yet.
    /// </summary>
    public class TransferProgress : ITransferProgress
    {
        public bool Completed { get; set; }
    }
}
