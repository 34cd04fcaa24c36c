/*
 * Sends a discovery datagram to a fixed multicast endpoint out of every local address or one given
 * address, repeating it four times with randomized, doubling pauses. The overloads build one
 * socket per address, pass the list to SendWithBackoff and close the sockets afterwards. All
 * sending blocks the calling thread for the total of the pauses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using JetBrains.Annotations;

namespace BelneVel.DiscoveryService.Implementation
{
	internal class UdpMessageSender
	{
		/// <summary>
		/// Uses each local address reported by NetworkInfo.
		/// </summary>
		internal static void SendBroadcastMessage(byte[] buffer)
		{
			SendBroadcastMessage(buffer, NetworkInfo.GetLocalAddresses());
		}

		internal static void SendBroadcastMessage(byte[] buffer, IPAddress address)
		{
			SendBroadcastMessage(buffer, new[] {address});
		}

		/// <summary>
		/// Sleeps before every round, including the first. Sockets that are disposed or throw a
		/// SocketException are removed from the caller's list after that round and skipped in later
		/// ones.
		/// </summary>
		internal static void SendWithBackoff([NotNull] byte[] message, [NotNull] IList<UdpSocket> udpClients)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}

			if (udpClients == null)
			{
				throw new ArgumentNullException(nameof(udpClients));
			}

			int delayMilliseconds = 0;
			int messageSize = message.Length;
			for (int i = 0; i < maxRetransmissions; i++)
			{
				// From the spec for WS-Discovery:
				// 2. Subsequent delays should be doubled each time. 
				// 3. Don't exceed APP_MAX_DELAY (500ms).
				if (i == 0)
				{
					// Random.Next excludes the upper bound, so the first pause is 50 to 249 ms.
					delayMilliseconds = Rnd.Next(50, 250);
				}
				else
				{
					delayMilliseconds *= 2;
					// Example: a first pause of 150 ms gives 300, then 600 and 1000 capped to 500,
					// so the four rounds sleep 1450 ms.
					delayMilliseconds = delayMilliseconds > 500 ? 500 : delayMilliseconds;
				}

				Thread.Sleep(delayMilliseconds);

				// Collected and removed after the loop because changing udpClients inside its
				// foreach would throw.
				var disposedClients = new List<UdpSocket>();
				foreach (UdpSocket udpClient in udpClients)
				{
					try
					{
						if (!udpClient.IsDisposed)
						{
							udpClient.SendTo(message, messageSize, SocketFlags.None, DiscoveryEp);
						}
						else
						{
							disposedClients.Add(udpClient);
						}
					}
					catch (SocketException ex)
					{
						disposedClients.Add(udpClient);
						Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "UdpMessageSender.SendWithBackoff: Send Error: {0}", ex));
					}
				}

				// Handle dead or unreachable sockets.
				disposedClients.ForEach(delegate(UdpSocket socket) { udpClients.Remove(socket); });
			}
		}

		/// <summary>
		/// An empty address set sends nothing. One socket is made per address, and addresses whose
		/// socket setup throws a SocketException are skipped, their socket closed. Every socket in
		/// the list is closed in finally, even if sending throws.
		/// </summary>
		private static void SendBroadcastMessage([NotNull] byte[] buffer, [NotNull] ICollection<IPAddress> addresses)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException(nameof(buffer));
			}

			if (addresses == null)
			{
				throw new ArgumentNullException(nameof(addresses));
			}

			if (addresses.Count == 0)
			{
				return;
			}
			var udpClients = new List<UdpSocket>(addresses.Count);

			try
			{
				foreach (IPAddress address in addresses)
				{
					UdpSocket udpClient = null;
					try
					{
						udpClient = new UdpSocket(address.AddressFamily, SocketType.Dgram);
						// Picks the outgoing interface by the address's bytes; the TTL limits how
						// many router hops the datagram survives.
						udpClient.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, address.GetAddressBytes());
						udpClient.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, DefaultTimeToLive);
						udpClients.Add(udpClient);
					}
					catch (SocketException)
					{
						udpClient?.Close();
					}
				}

				SendWithBackoff(buffer, udpClients);
			}
			finally
			{
				udpClients.ForEach(delegate(UdpSocket udpClient) { udpClient.Close(); });
				udpClients.Clear();
			}
		}

		#region Constants, Fields, Delegates, Events and Enums

		internal const int Port = 60809;
		internal const int DefaultTimeToLive = 10;
		/// <summary>
		/// Number of send rounds in SendWithBackoff.
		/// </summary>
		private const int maxRetransmissions = 4;

		/// <summary>
		/// Group joined by UdpMulticastServiceHost and target of every send here, on Port.
		/// </summary>
		internal static readonly IPAddress MulticastAddress = IPAddress.Parse("239.255.255.19");
		private static readonly IPEndPoint DiscoveryEp = new IPEndPoint(MulticastAddress, Port);
		private static readonly Random Rnd = new Random();

		#endregion
	}
}
