using System.Runtime.Serialization;

namespace BelneVel.CoreUtil.ExceptionHandling
{
	/// <summary>
	/// Where an error came from; serialized by name inside MessageInfo.
	/// </summary>
	[DataContract(Namespace = @"BelneVel.Contracts")]
	public enum ExceptionSource
	{
		[EnumMember]
		Unknown,
		[EnumMember]
		Environment,
		[EnumMember]
		Permission
	}
}
