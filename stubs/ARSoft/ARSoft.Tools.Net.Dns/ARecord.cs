// Stand-in for the ARSoft.Tools.Net DNS library (its NuGet build targets .NET 6 only): a plain LLMNR client that
// sends nothing and finds no answer; host names are resolved by System.Net.Dns before it is asked.
using System.Net;

namespace ARSoft.Tools.Net.Dns
{
    /// <summary>
    /// An IPv4 address record.
    /// </summary>
    public class ARecord : DnsRecordBase
    {
        public ARecord(IPAddress address)
        {
            this.Address = address;
        }

        public IPAddress Address { get; }
    }
}
