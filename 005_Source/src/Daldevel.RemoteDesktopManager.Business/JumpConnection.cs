using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a <see cref="Connection"/> is reached through a jump host.
    /// </summary>
    public class JumpConnection
    {
        public JumpType JumpType { get; set; }

        public Guid ConnectionID { get; set; }
    }
}
