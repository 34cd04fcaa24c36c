/*
 * Listens on the shared discovery port as a member of the multicast group and sends replies back
 * to individual senders; the constructor starts receiving at once.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BelneVel.DiscoveryService.Implementation
{
	internal sealed class UdpMulticastServiceHost : UdpServiceHost
	{
		#region Construction

		public UdpMulticastServiceHost(DiscoService service, IPAddress localIP)
			: base(service, localIP, UdpMessageSender.Port, "UdpMulticastHost")
		{
			Start();
		}

		#endregion

		#region Other Methods

		/// <summary>
		/// Sends the reply three times, each after a 50 to 249 ms pause, holding ThisLock
		/// throughout, so receives and Dispose wait up to about 750 ms.
		/// </summary>
		internal void SendMessage(IPEndPoint remoteEP, byte[] message)
		{
			lock (ThisLock)
			{
				for (int i = 0; i < 3; i++)
				{
					// Wait a random time to avoid broadcast flood
					Thread.Sleep(randObj.Next(50, 250));
					UdpSocket.SendTo(message, message.Length, SocketFlags.None, remoteEP);
				}
			}
		}

		protected override UdpSocket GetReceiveSocket()
		{
			var socket = new UdpSocket(AddressFamily.InterNetwork, SocketType.Dgram);
			// Set before Bind so other sockets can bind the same port.
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			socket.ReceiveBufferSize = 20480;
			try
			{
				// Elsewhere than on Windows a socket bound to a unicast address gets no group traffic.
				socket.Bind(Environment.OSVersion.Platform == PlatformID.Win32NT ? LocalEndPoint : new IPEndPoint(IPAddress.Any, LocalEndPoint.Port));

				// Joins the group on the interface of the configured local address.
				var membership = new MulticastOption(UdpMessageSender.MulticastAddress, LocalEndPoint.Address);
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, membership);
			}
			catch (SocketException)
			{
				socket.Close();
				throw;
			}

			return socket;
		}

		#region Constants, Fields, Delegates, Events and Enums

		private readonly Random randObj = new Random();

		#endregion

		#endregion
	}
}
