// Stand-in for the Hub interoperability library (not available).
using System;

namespace Daldevel.Hub.Interoperability.Entities.Instances
{
    /// <summary>
    /// A vault of a Hub.
    /// </summary>
    public class HubVault
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}
