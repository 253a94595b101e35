// Stand-in for the maker's native protocols library (not available).
using System;

namespace Daldevel.Protocols
{
    /// <summary>
    /// A finished transfer of the protocols library: which one, of what kind, how it ended and, for a listing, its items.
    /// </summary>
    public interface IDaldevelProtocolsResult
    {
        ResultType DaldevelProtocolsCommandType { get; }

        IntPtr Id { get; }

        CompletionCode Result { get; }

        IDaldevelProtocolsResultListItem[] GetList();
    }
}
