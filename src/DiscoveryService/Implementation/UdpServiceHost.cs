/*
 * Runs a receive loop on one UDP socket that a subclass creates, and hands each accepted datagram
 * to a UdpMessageProcessor. Derived constructors call Start, which gets the socket from
 * GetReceiveSocket, turns off connection-reset reporting on Windows and begins the first receive.
 * BeginReceive, EndReceive and Dispose share ThisLock, so closing the socket cannot interleave
 * with starting or finishing a receive. Receives that finish synchronously are drained in a loop
 * on the calling thread; asynchronous ones re-enter through OnReceive.
 */
using System;
using System.Net;
using System.Net.Sockets;

using JetBrains.Annotations;

namespace BelneVel.DiscoveryService.Implementation
{
	internal abstract class UdpServiceHost : IDisposable
	{
		#region Construction

		/// <summary>
		/// Only stores settings; no socket exists until a derived constructor calls Start.
		/// </summary>
		protected UdpServiceHost([NotNull] DiscoService service, IPAddress localIP, int localPort, string hostName)
		{
			IsDisposed = false;
			if (service == null)
			{
				throw new ArgumentNullException(nameof(service));
			}
			Service = service;
			boundTo = new IPEndPoint(localIP, localPort);
			HostName = hostName;
		}

		protected UdpServiceHost([NotNull] DiscoService service, IPAddress localIP, int localPort) : this(service, localIP, localPort, string.Empty)
		{
		}

		/// <summary>
		/// The finalizer only marks the host disposed; the socket is not closed on this path.
		/// </summary>
		~UdpServiceHost()
		{
			Dispose(false);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Taken so disposal waits for any BeginReceive or EndReceive in progress; a failure is
			// written to the console and not rethrown.
			lock (ThisLock)
			{
				try
				{
					Dispose(true);
				}
				catch (Exception ex)
				{
					Console.WriteLine("{1} UdpServiceHost.Dispose: Dispose failed by: {0}", ex, HostName);
				}
			}

			GC.SuppressFinalize(this);
		}

		#endregion

		#region Other Methods

		protected abstract UdpSocket GetReceiveSocket();

		/// <summary>
		/// Repeated calls return at once. With disposing true, the socket is closed and cleared
		/// before IsDisposed is set; errors from Close are ignored.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
			{
				return;
			}
			if (disposing)
			{
				try
				{
					if (UdpSocket != null)
					{
						UdpSocket.Close();
						UdpSocket = null;
					}
				}
				catch (Exception)
				{
				}
				IsDisposed = true;
			}
			else
			{
				IsDisposed = true;
			}
		}

		/// <summary>
		/// SIO_UDP_CONNRESET is 0x80000000 | 0x18000000 | 12 = 0x9800000C. Turning it off stops
		/// Windows from failing receives with error 10054 after an ICMP port unreachable caused by
		/// an earlier send. It must follow socket creation and precede the first receive. The code is
		/// Windows-only, so it is set on Windows alone.
		/// </summary>
		protected void Start()
		{
			const uint IOC_IN = 0x80000000;
			const uint IOC_VENDOR = 0x18000000;
			uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;
			UdpSocket = GetReceiveSocket();
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				UdpSocket.IOControl((int) SIO_UDP_CONNRESET, new[] {Convert.ToByte(false)}, null);
			StartReceiving();
		}

		[NotNull]
		private static EndPoint CreateDummyEndPoint(Socket socket)
		{
			return socket.AddressFamily == AddressFamily.InterNetwork ? new IPEndPoint(IPAddress.Any, 0) : new IPEndPoint(IPAddress.IPv6Any, 0);
		}

		/// <summary>
		/// Loops instead of recursing: while BeginReceive completes synchronously, the result is
		/// ended here and the next receive begun, so a burst of queued datagrams cannot deepen the
		/// stack. A null or pending result ends the loop; OnReceive resumes it.
		/// </summary>
		private void ContinueReceiving(IAsyncResult receiveResult)
		{
			bool completedSynchronously = true;
			while (completedSynchronously)
			{
				if (receiveResult != null)
				{
					EndReceive(receiveResult);
				}
				receiveResult = BeginReceive();
				if ((receiveResult == null) || (!receiveResult.CompletedSynchronously))
				{
					completedSynchronously = false;
				}
			}
		}

		private void EndReceive(IAsyncResult result)
		{
			if (IsDisposed)
			{
				return;
			}

			try
			{
				EndPoint remoteEP;
				int bytesReceived;
				lock (ThisLock)
				{
					if (IsDisposed)
					{
						return;
					}

					// Placeholder of the socket's family that EndReceiveFrom replaces with the
					// sender's address.
					remoteEP = CreateDummyEndPoint(UdpSocket);
					try
					{
						bytesReceived = ((UdpSocket != null) && (!UdpSocket.IsDisposed)) ? UdpSocket.EndReceiveFrom(result, ref remoteEP) : 0;
					}
					catch (SocketException ex)
					{
						// ConnectionReset (10054) is treated as an empty read, so the receive loop
						// keeps running.
						if (ex.SocketErrorCode != SocketError.ConnectionReset)
						{
							throw;
						}
						bytesReceived = 0;
					}
				}

				if ((!IsDisposed) && (bytesReceived > 0) && (AcceptsRequestFrom(remoteEP)))
				{
					try
					{
						// Copied out because mainBuffer is reused by the next BeginReceive, which
						// ContinueReceiving starts right after this returns.
						var packet = new byte[bytesReceived];
						Array.Copy(mainBuffer, packet, bytesReceived);
						ITransportMessageProcessor handler = new UdpMessageProcessor(this, packet, (IPEndPoint) remoteEP);
						// True when the receive completed on a callback thread, so processing runs
						// there; a receive finished inline on the loop thread is queued instead,
						// so the loop keeps draining.
						handler.ProcessRequest(!result.CompletedSynchronously);
						return;
					}
					catch (Exception)
					{
						return;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private bool AcceptsRequestFrom(EndPoint endPoint)
		{
			if (IgnoreRequestFromLocalIP)
			{
				return !Equals(((IPEndPoint) endPoint).Address, LocalEndPoint.Address);
			}
			return true;
		}

		/// <summary>
		/// Synchronous completions are skipped here because the thread that called BeginReceive
		/// handles them in ContinueReceiving.
		/// </summary>
		private void OnReceive(IAsyncResult result)
		{
			if ((IsDisposed) || (result.CompletedSynchronously))
			{
				return;
			}
			ContinueReceiving(result);
		}

		/// <summary>
		/// Any exception from the first BeginReceive is swallowed, leaving the host without a
		/// receive loop and the caller unaware.
		/// </summary>
		private void StartReceiving()
		{
			try
			{
				IAsyncResult receiveResult = BeginReceive();
				if ((receiveResult != null) && (receiveResult.CompletedSynchronously))
				{
					ContinueReceiving(receiveResult);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Null means the host is disposed or has no usable socket, which stops ContinueReceiving.
		/// </summary>
		[CanBeNull]
		private IAsyncResult BeginReceive()
		{
			lock (ThisLock)
			{
				if (IsDisposed)
				{
					return null;
				}
				if (UdpSocket == null)
				{
					return null;
				}
				if (UdpSocket.IsDisposed)
				{
					return null;
				}
				EndPoint remoteEP = CreateDummyEndPoint(UdpSocket);
				return UdpSocket.BeginReceiveFrom(mainBuffer, 0, mainBuffer.Length, SocketFlags.None, ref remoteEP, OnReceive, null);
			}
		}

		#region Properties

		public bool IsDisposed { get; private set; }

		public IPEndPoint LocalEndPoint
		{
			get { return boundTo; }
		}

		public DiscoService Service { get; private set; }

		protected string HostName { get; set; }

		protected object ThisLock
		{
			get { return lockObject; }
		}

		internal UdpSocket UdpSocket { get; private set; }

		#endregion

		#region Constants, Fields, Delegates, Events and Enums

		private readonly object lockObject = new object();
		/// <summary>
		/// Single receive buffer; only one receive is pending at a time, since the next begins only
		/// after the previous is ended.
		/// </summary>
		private readonly byte[] mainBuffer = new byte[4096];
		private readonly IPEndPoint boundTo;
		/// <summary>
		/// Defaults to false; setting it after construction takes effect on later datagrams, as
		/// Start has already begun receiving.
		/// </summary>
		public bool IgnoreRequestFromLocalIP;

		#endregion

		#endregion
	}
}
