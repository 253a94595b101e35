// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
using System;

namespace Daldevel.Hub.Interoperability.Entities
{
    /// <summary>
    /// The credentials of a Hub entry: either its own user name, password and domain, or a link to a credential entry.
    /// </summary>
    public class HubEntryCredential
    {
        public string Domain { get; set; }

        public string Password { get; set; }

        public Guid SourceCredentialID { get; set; }

        public string Username { get; set; }
    }
}
