/*
 * Base contract exposing GetRoles, inherited by the data access and device info contracts; faults
 * carry MessageInfo.
 */
using System.ServiceModel;
using BelneVel.CoreUtil.ExceptionHandling;

namespace BelneVel.Contracts.Security
{
	[ServiceContract(Namespace = "BelneVel.Contracts", Name = "IRolesService")]
	public interface IRolesService
	{
		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		GetRolesResult GetRoles(GetRolesRequest request);
	}
}
