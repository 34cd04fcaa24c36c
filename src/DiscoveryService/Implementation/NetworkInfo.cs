/*
 * Lists the IPv4 unicast addresses of every network interface that is up, supports multicast and
 * is not loopback. The array can be empty.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;

namespace BelneVel.DiscoveryService.Implementation
{
    public static class NetworkInfo
    {
        public static IPAddress[] GetLocalAddresses()
        {
            var list = new List<IPAddress>();

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var networkInterface in networkInterfaces)
            {
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                if (networkInterface.OperationalStatus != OperationalStatus.Up)
                    continue;
                if (!networkInterface.SupportsMulticast)
                    continue;
                UnicastIPAddressInformationCollection unicastAddresses = networkInterface.GetIPProperties().UnicastAddresses;
                // IPv6 addresses are dropped, so an interface with one IPv4 and two IPv6 addresses
                // adds one entry, while an interface with several IPv4 addresses adds each of
                // them.
                list.AddRange(unicastAddresses.Where(ai => ai.Address.AddressFamily == AddressFamily.InterNetwork).Select(ai => ai.Address));
            }
            return list.ToArray();
        }
    }
}
