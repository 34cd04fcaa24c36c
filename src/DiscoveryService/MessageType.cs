using System.Runtime.Serialization;

namespace BelneVel.DiscoveryService
{
	/// <summary>
	/// Describes the four mandatory discovery message types: http://msdn.microsoft.com/en-us/library/ee890239.aspx.
	/// </summary>
	[DataContract(Namespace = "BelneVel.Contracts")]
	public enum MessageType
	{
		/// <summary>
		/// Members serialize by name; Hello and Bye announce, Probe asks and ProbeMatch answers.
		/// </summary>
		[EnumMember]
		Hello,
		[EnumMember]
		Bye,
		[EnumMember]
		Probe,
		[EnumMember]
		ProbeMatch
	}
}
