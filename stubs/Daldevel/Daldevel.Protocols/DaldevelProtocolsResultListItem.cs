// Stand-in for the maker's native protocols library (not available).
using System;

namespace Daldevel.Protocols
{
    /// <summary>
    /// A file or folder of a listing.
    /// </summary>
    public class DaldevelProtocolsResultListItem : IDaldevelProtocolsResultListItem
    {
        public DaldevelProtocolsResultListItem(string name, long size, DateTime? lastModified)
        {
            this.Name = name;
            this.Size = size;
            this.LastModified = lastModified;
        }

        public string Name { get; }

        public long Size { get; }

        public DateTime? LastModified { get; }
    }
}
