/*
 * Message contract carrying the descriptive settings of a device and its cell, each property as
 * its own body member; members not set go out as null.
 */
using System.ServiceModel;

namespace BelneVel.Contracts.DeviceInfoService
{
	[MessageContract]
	public class RequestSetDeviceInfo
	{
		[MessageBodyMember]
		public string CellDescription { get; set; }

		[MessageBodyMember]
		public string CellId { get; set; }

		[MessageBodyMember]
		public string[] CellMembers { get; set; }

		[MessageBodyMember]
		public string CellName { get; set; }

		[MessageBodyMember]
		public string Description { get; set; }

		[MessageBodyMember]
		public string Name { get; set; }
	}
}
