// Stand-in for the maker's native protocols library (not available).
using System;

namespace Daldevel.Protocols
{
    /// <summary>
    /// A file or folder of a listing.
    /// </summary>
    public interface IDaldevelProtocolsResultListItem
    {
        string Name { get; }

        long Size { get; }

        DateTime? LastModified { get; }
    }
}
