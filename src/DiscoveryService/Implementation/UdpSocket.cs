/*
 * Adds an IsDisposed flag to a UDP socket, set when Dispose runs (including through Close), which
 * the hosts and sender check before using it.
 */
using System.Net.Sockets;

namespace BelneVel.DiscoveryService.Implementation
{
	public class UdpSocket : Socket
	{
		public UdpSocket(AddressFamily addressFamily, SocketType socketType)
			: base(addressFamily, socketType, ProtocolType.Udp)
		{
		}

		public UdpSocket(SocketInformation socketInformation)
			: base(socketInformation)
		{
		}

		public bool IsDisposed { get; private set; }

		protected override void Dispose(bool disposing)
		{
			IsDisposed = true;
			base.Dispose(disposing);
		}
	}
}
