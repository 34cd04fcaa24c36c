using BelneVel.Contracts.DeviceInfoService;

using JetBrains.Annotations;

namespace BelneVel.DiscoveryService.Client
{
	/// <summary>
	/// Receives decoded probe matches and raises hello and bye notifications.
	/// </summary>
	internal interface IFinder
	{
		void ProbeMatchOperation(Request message);

		void RaiseByeEvent(DiscoveryEventArgs byeEventArgs);

		void RaiseHelloEvent(DiscoveryEventArgs helloEventArgs);
	}

	/// <summary>
	/// Callback when an incremental result from DeviceFinder.BeginProbe is available.
	/// </summary>
	/// <param name="device">The discovered device.</param>
	public delegate void IncrementalResultsCallback(DeviceInfo device);
}
