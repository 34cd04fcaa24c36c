/*
 * Receives on a caller-chosen address and port with no group membership; the constructor starts
 * receiving at once.
 */
using System.Net;
using System.Net.Sockets;


namespace BelneVel.DiscoveryService.Implementation
{
	internal sealed class UdpReceiveServiceHost : UdpServiceHost
	{
		#region Construction

		public UdpReceiveServiceHost(DiscoService service, IPAddress localIP, int localPort)
			: base(service, localIP, localPort, "UdpReceiveHost")
		{
			Start();
		}

		#endregion

		protected override UdpSocket GetReceiveSocket()
		{
			var socket = new UdpSocket(AddressFamily.InterNetwork, SocketType.Dgram);
			try
			{
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 4096*5);
				socket.Bind(LocalEndPoint);
				// These set the interface and TTL for multicast datagrams sent from this socket,
				// using the sender's shared TTL.
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, LocalEndPoint.Address.GetAddressBytes());
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, UdpMessageSender.DefaultTimeToLive);
			}
			catch (SocketException)
			{
				// Closed before rethrowing so a failed setup does not leave the socket open.
				socket.Close();
				throw;
			}
			return socket;
		}
	}
}
