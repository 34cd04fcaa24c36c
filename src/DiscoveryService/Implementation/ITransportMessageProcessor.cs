namespace BelneVel.DiscoveryService.Implementation
{
	internal interface ITransportMessageProcessor
	{
		/// <summary>
		/// UdpMessageProcessor runs on the caller's thread when synchronous is true and queues
		/// otherwise. The parameterless overload there passes false.
		/// </summary>
		void ProcessRequest(bool synchronous);

		void ProcessRequest();
	}
}
