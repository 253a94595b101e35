using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The port ranges of IANA that random ports avoid: the well-known (system) ports 0-1023 and the registered
    /// ports 1024-49151; what is left are the dynamic ports 49152-65535.
    /// </summary>
    public static partial class PortManager
    {
        static PortManager()
        {
            random = new Random();
            wellKnownPorts = new[] { new PortInfo(0, 1023, true, true, true) };
            registeredPorts = new[] { new PortInfo(1024, 49151, true, true, true) };
        }
    }
}
