// Stand-in for the ARSoft.Tools.Net DNS library (its NuGet build targets .NET 6 only): a plain LLMNR client that
// sends nothing and finds no answer; host names are resolved by System.Net.Dns before it is asked.
namespace ARSoft.Tools.Net.Dns
{
    /// <summary>
    /// A record of the answer to a name query.
    /// </summary>
    public abstract class DnsRecordBase
    {
    }
}
