/*
 * Serializable project kinds; None is zero and therefore the default of an unset value.
 */
using System.Runtime.Serialization;

namespace BelneVel.Contracts
{
	[DataContract(Namespace = "BelneVel.Contracts")]
	public enum ProjectType
	{
		[EnumMember]
		None,
		[EnumMember]
		Project,
		[EnumMember]
		ActiveProject,
		[EnumMember]
		BaseProject,
		[EnumMember]
		InitialProject,
		[EnumMember]
		NotActivatedPackage
	}
}
