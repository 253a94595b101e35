// Stand-in for the ARSoft.Tools.Net DNS library (its NuGet build targets .NET 6 only): a plain LLMNR client that
// sends nothing and finds no answer; host names are resolved by System.Net.Dns before it is asked.
using System.Collections.Generic;

namespace ARSoft.Tools.Net.Dns
{
    /// <summary>
    /// An answer to an LLMNR query.
    /// </summary>
    public class LlmnrMessage
    {
        public List<DnsRecordBase> AnswerRecords { get; } = new List<DnsRecordBase>();
    }
}
