using System;
using System.Net;
using System.Net.Sockets;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Wakes computers up by sending them a Wake-on-LAN magic packet.
    /// </summary>
    public static partial class WakeOnLANManager
    {
        private const int MacAddressLength = 6;
        private const int MacRepeatCount = 16;

        /// <summary>
        /// Sends the magic packet (6 bytes 0xFF, then the MAC address 16 times) over UDP to the broadcast address.
        /// </summary>
        public static void SendMagicPacket(SendMagicPacketParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            if (parameters.MacAddress == null || parameters.MacAddress.Length != MacAddressLength)
            {
                throw new ArgumentException("A MAC address has 6 bytes", nameof(parameters));
            }

            var packet = new byte[MacAddressLength + MacRepeatCount * MacAddressLength];
            for (var i = 0; i < MacAddressLength; i++)
            {
                packet[i] = 0xFF;
            }

            for (var i = 1; i <= MacRepeatCount; i++)
            {
                Buffer.BlockCopy(parameters.MacAddress, 0, packet, i * MacAddressLength, MacAddressLength);
            }

            using (var client = new UdpClient())
            {
                client.EnableBroadcast = true;
                client.Send(packet, packet.Length, new IPEndPoint(parameters.BroadcastIPAddress ?? IPAddress.Broadcast, parameters.Port));
            }
        }
    }
}
