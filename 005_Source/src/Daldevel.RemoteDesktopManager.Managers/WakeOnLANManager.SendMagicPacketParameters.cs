using System.Net;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class WakeOnLANManager
    {
        /// <summary>
        /// Where to send a Wake-on-LAN magic packet: the MAC address to wake, the broadcast address and the UDP port.
        /// </summary>
        public class SendMagicPacketParameters
        {
            public IPAddress BroadcastIPAddress { get; set; }

            public byte[] MacAddress { get; set; }

            public int Port { get; set; }
        }
    }
}
