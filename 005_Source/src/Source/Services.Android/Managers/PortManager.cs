using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class PortManager
    {
        private static readonly Random random;
        private static readonly PortManager.PortInfo[] registeredPorts;
        private static readonly PortManager.PortInfo[] wellKnownPorts;
        private static System.Collections.Generic.List<int> sessionPorts;

        public static int RandomPort(int fromValue = 10000, int toValue = 65535, bool excludeWellKnownPorts = true, bool excludeRegisteredPorts = true, bool excludeSessionsPorts = true, int[] excludedCustomPorts = null)
        {
            int[] array = PortManager.RandomPorts(fromValue, toValue, excludeWellKnownPorts, excludeRegisteredPorts, excludeSessionsPorts, excludedCustomPorts, 1);
            if (array.Count() > 0)
                return array[0];
            return -1;
        }

        public static int[] RandomPorts(int fromValue = 0, int toValue = 65535, bool excludeWellKnownPorts = true, bool excludeRegisteredPorts = true, bool excludeSessionsPorts = true, int[] excludedCustomPorts = null, int numberOfPorts = 30)
        {
            if (numberOfPorts == 0)
                return new int[0];

            if (fromValue < 0)
                fromValue = 0;

            if (toValue > 65535)
                toValue = 65535;

            if (toValue < fromValue)
            {
                int swap = toValue;
                toValue = fromValue;
                fromValue = swap;
            }

            toValue += 1;

            List<int> triedPorts = new List<int>();
            List<int> ports = new List<int>();
            PortManager.sessionPorts = PortManager.GetSessionPorts();

            while (true)
            {
                int port = PortManager.random.Next(fromValue, toValue);

                if (triedPorts.Contains(port))
                {
                    if (triedPorts.Count != toValue - fromValue)
                        continue;
                    return ports.ToArray();
                }

                triedPorts.Add(port);

                if (excludeWellKnownPorts && PortManager.wellKnownPorts.Any(range => range.FromPort <= port && port <= range.ToPort))
                    continue;

                if (excludeRegisteredPorts && PortManager.registeredPorts.Any(range => range.FromPort <= port && port <= range.ToPort))
                    continue;

                if (excludeSessionsPorts && PortManager.sessionPorts.Contains(port))
                    continue;

                if (excludedCustomPorts != null && excludedCustomPorts.Contains(port))
                    continue;

                ports.Add(port);
                if (ports.Count == numberOfPorts)
                {
                    ports.Sort();
                    return ports.ToArray();
                }
            }
        }

        private static List<int> GetSessionPorts()
        {
            List<int> intList = new List<int>();
            Daldevel.RemoteDesktopManager.Business.Connection[] connections = ConnectionManager.Connections;
            for (int index = 0; index < connections.Length; index++)
            {
                Daldevel.RemoteDesktopManager.Business.Connection connection = connections[index];
                int port = ConnectionTypeManager.GetHostPort(connection);
                if (port <= 0)
                    continue;
                if (!intList.Contains(port))
                    intList.Add(ConnectionTypeManager.GetHostPort(connection));
            }
            return intList;
        }
    }
}
