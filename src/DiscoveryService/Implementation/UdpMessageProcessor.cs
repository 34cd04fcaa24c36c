using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;

using JetBrains.Annotations;

namespace BelneVel.DiscoveryService.Implementation
{
	/// <summary>
	/// Handles one received datagram: decodes it as a Request, drops repeats, runs the matching
	/// service operation, and sends any reply back to the sender only when the host is a multicast
	/// host.
	/// </summary>
	internal sealed class UdpMessageProcessor : ITransportMessageProcessor
	{
		#region Construction

		public UdpMessageProcessor([NotNull] UdpServiceHost host, [NotNull] byte[] message, [NotNull] IPEndPoint endPoint)
		{
			if (host == null)
			{
				throw new ArgumentNullException(nameof(host));
			}
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}
			if (endPoint == null)
			{
				throw new ArgumentNullException(nameof(endPoint));
			}
			this.message = message;
			remoteEndPoint = endPoint;
			this.host = host;
		}

		#endregion

		#region ITransportMessageProcessor Members

		public void ProcessRequest()
		{
			ProcessRequest(false);
		}

		/// <summary>
		/// With synchronous false, the work is queued through delegate BeginInvoke so the caller's
		/// receive loop is not held up. With true, it runs on the calling thread, including any
		/// reply pauses.
		/// </summary>
		public void ProcessRequest(bool synchronous)
		{
			var process = new ProcessAsync(
				() =>
				{
					byte[] resp = ProcessRequestMessage();
					// Other host types run the operation but send nothing back.
					if ((resp != null) && (!host.IsDisposed) && (host is UdpMulticastServiceHost mcastHost))
					{
						mcastHost.SendMessage(remoteEndPoint, resp);
					}
				});

			if (synchronous)
			{
				process();
			}
			else
			{
				process.BeginInvoke(null, null);
			}
		}

		#endregion

		#region Other Methods

		/// <summary>
		/// IDs starting with "urn:uuid" are keyed alone. Other IDs get the sender endpoint
		/// appended, so equal IDs from two senders count as different messages. The list is static
		/// and shared by every host, so it is locked.
		/// </summary>
		private static bool IsDuplicate(string messageID, string remoteEndpoint)
		{
			// Check if the message is one of the messages just processed.
			string key = messageID;
			if (!messageID.StartsWith("urn:uuid"))
			{
				key += remoteEndpoint;
			}

			lock (messageList)
			{
				if (messageList.Contains(key))
				{
					return true;
				}

				messageList.Add(key);
				// When the 40th key is added, the oldest is dropped, so at most 39 recent keys are
				// remembered.
				if (messageList.Count >= MessageBufferSize)
				{
					messageList.RemoveAt(0);
				}
			}

			return false;
		}

		[CanBeNull]
		private byte[] ProcessRequestMessage()
		{
			Request request;
			try
			{
				request = MessageEncoder.DeserializeFromBuffer<Request>(message);
			}
			catch (Exception)
			{
				// Message is corrupt, ignore request.
				return null;
			}

			if (request == null)
			{
				return null;
			}

			if (IsDuplicate(request.MessageID, remoteEndPoint.ToString()))
			{
				// Message is already in the list of received messages.
				// Since we probably already send a proper response earlier, lets not process this one again.
				return null;
			}

			// Set after the duplicate check, so the operation can see who asked.
			request.RemoteEP = remoteEndPoint;

			// Unknown actions get no reply.
			if ((host == null) || (host.Service == null) || (!host.Service.ServiceOperations.ContainsKey(request.Action)))
			{
				return null;
			}
			try
			{
				return host.Service.ServiceOperations[request.Action](request);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "UdpMessageProcessor: {0} failed: {1}", request.Action, ex));
			}
			return null;
		}

		#endregion

		#region Constants, Fields, Delegates, Events and Enums

		private const int MessageBufferSize = 40;

		private static readonly List<string> messageList = new List<string>();

		private readonly UdpServiceHost host;
		private readonly byte[] message;
		private readonly IPEndPoint remoteEndPoint;

		#endregion
	}
}
