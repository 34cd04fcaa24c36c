/*
 * Message contract whose single body member is the full device description.
 */
using System.ServiceModel;

namespace BelneVel.Contracts.DeviceInfoService
{
	[MessageContract]
	public class ResponseGetDeviceInfo
	{
		[MessageBodyMember]
		public FullDeviceInfo DeviceInfo { get; set; }
	}
}
