using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The entries that hold credentials resolved for them; an entry taken out of the cache releases its reference.
    /// </summary>
    public sealed class CredentialReferences
    {
        private readonly HashSet<Guid> references = new HashSet<Guid>();

        public void ReleaseReference(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            lock (this.references)
            {
                this.references.Remove(connection.ID);
            }
        }
    }
}
