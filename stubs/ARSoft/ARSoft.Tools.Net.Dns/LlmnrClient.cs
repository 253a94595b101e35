// Stand-in for the ARSoft.Tools.Net DNS library (its NuGet build targets .NET 6 only): a plain LLMNR client that
// sends nothing and finds no answer; host names are resolved by System.Net.Dns before it is asked.
using System.Collections.Generic;

namespace ARSoft.Tools.Net.Dns
{
    /// <summary>
    /// Resolves names of the local link (Link-Local Multicast Name Resolution).
    /// </summary>
    public class LlmnrClient
    {
        /// <summary>
        /// The answers of the hosts of the local link to the query of the name: none in this stand-in.
        /// </summary>
        public List<LlmnrMessage> Resolve(string name)
        {
            return new List<LlmnrMessage>();
        }
    }
}
