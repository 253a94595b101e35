// Stand-in for the maker's native protocols library (not available).
using System;

namespace Daldevel.Protocols
{
    /// <summary>
    /// A finished transfer. The result with Id zero stands for "no finished transfer".
    /// </summary>
    public class DaldevelProtocolsResult : IDaldevelProtocolsResult
    {
        private readonly IDaldevelProtocolsResultListItem[] list;

        public DaldevelProtocolsResult(IntPtr id, ResultType type, CompletionCode result, IDaldevelProtocolsResultListItem[] list)
        {
            this.Id = id;
            this.DaldevelProtocolsCommandType = type;
            this.Result = result;
            this.list = list ?? new IDaldevelProtocolsResultListItem[0];
        }

        public ResultType DaldevelProtocolsCommandType { get; }

        public IntPtr Id { get; }

        public CompletionCode Result { get; }

        public IDaldevelProtocolsResultListItem[] GetList()
        {
            return this.list;
        }
    }
}
