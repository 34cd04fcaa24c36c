/*
 * Project states reported by the device info service; None is zero, the default of an unset value.
 */
using System.Runtime.Serialization;

namespace BelneVel.Contracts.DeviceInfoService
{
	[DataContract(Namespace = "BelneVel.Contracts")]
	public enum ProjectState
	{
		[EnumMember]
		None,
		[EnumMember]
		Active,
		[EnumMember]
		ReadyForActivation,
		[EnumMember]
		ReadyForInstallation,
		[EnumMember]
		Deployed,
		[EnumMember]
		Error,
		[EnumMember]
		Rollback
	}
}
