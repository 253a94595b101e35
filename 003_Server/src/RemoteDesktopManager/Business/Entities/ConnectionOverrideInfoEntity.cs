using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class ConnectionOverrideInfoEntity
    {
        public string Data { get; set; }

        /// <summary>The user the overrides belong to.</summary>
        public Guid ID { get; set; }
    }
}
