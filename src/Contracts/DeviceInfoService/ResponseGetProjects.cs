/*
 * Message contract returning the project list plus four separately named ProjectInfo slots:
 * active, base, initial and package. Any slot that is not set arrives as null.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace BelneVel.Contracts.DeviceInfoService
{
	[MessageContract]
	public class ResponseGetProjects
	{
		[MessageBodyMember]
		public ProjectInfo ActiveProject { get; set; }

		[MessageBodyMember]
		public ProjectInfo BaseProject { get; set; }

		[MessageBodyMember]
		public ProjectInfo InitialProject { get; set; }

		[MessageBodyMember]
		public ProjectInfo Package { get; set; }

		[MessageBodyMember]
		public IList<ProjectInfo> Projects { get; set; }
	}
}
