// Stand-in for the maker's native protocols library (not available).
using System;

namespace Daldevel.Protocols
{
    /// <summary>
    /// A file transfer client: connects in the background (Connected or Disconnected tells how it went), then runs
    /// transfers one after the other, each known by the ID its command returned.
    /// </summary>
    public interface IDaldevelProtocolsClient
    {
        CompletionCode DisconnectionReason { get; }

        string HomeDir { get; }

        void Abort(IntPtr transferId);

        CompletionCode Connect();

        void Disconnect();

        IDaldevelProtocolsResult GetCompletedTransfer(IntPtr transferId);

        ITransferProgress PeekTransferProgress(IntPtr transferId);
    }
}
