/*
 * Describes a network port or a range of ports together with flags for TCP, UDP and whether the
 * entry is official. The fields are reached only through plain get/set properties with no checks,
 * so any instance can be changed after it is built. A single port is stored as a range whose two
 * ends are equal.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class PortManager
    {

        public class PortInfo
        {
            private int m_fromPort;
            private bool m_official;
            private bool m_tcp;
            private int m_toPort;
            private bool m_udp;

            /// <summary>
            /// Values are stored exactly as given: nothing checks that fromPort is no greater than
            /// toPort or that either lies within 0 to 65535.
            /// </summary>
            public PortInfo(int fromPort, int toPort, bool tcp, bool udp, bool official)
            {
                FromPort = fromPort;
                ToPort = toPort;
                TCP = tcp;
                UDP = udp;
                Official = official;
            }

            /// <summary>
            /// Stores the same value at both ends, so port 22 gives FromPort 22 and ToPort 22.
            /// </summary>
            public PortInfo(int port, bool tcp, bool udp, bool official)
            {
                FromPort = port;
                ToPort = port;
                TCP = tcp;
                UDP = udp;
                Official = official;
            }

            public int FromPort
            {
                get { return m_fromPort; }
                set { m_fromPort = value; }
            }

            public bool Official
            {
                get { return m_official; }
                set { m_official = value; }
            }

            /// <summary>
            /// TCP and UDP are independent flags, so both may be true or both false.
            /// </summary>
            public bool TCP
            {
                get { return m_tcp; }
                set { m_tcp = value; }
            }

            public int ToPort
            {
                get { return m_toPort; }
                set { m_toPort = value; }
            }

            public bool UDP
            {
                get { return m_udp; }
                set { m_udp = value; }
            }
        }

    }
}
