/*
 * Service contract to read device information, package states and projects and to set device
 * information and properties, plus the inherited GetRoles. Each operation can fail with a
 * MessageInfo fault; the three getters take no arguments.
 */
using System.ServiceModel;
using BelneVel.Contracts.DeviceInfo;
using BelneVel.Contracts.Security;
using BelneVel.CoreUtil.ExceptionHandling;
using JetBrains.Annotations;

namespace BelneVel.Contracts.DeviceInfoService
{
	[ServiceContract(Namespace = "BelneVel.Contracts")]
	public interface IDeviceInfoService : IRolesService
	{
		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		[NotNull]
		ResponseGetDeviceInfo GetDeviceInfo();

		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		[NotNull]
		ResponseGetPackageStates GetPackageStates();

		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		[NotNull]
		ResponseGetProjects GetProjects();

		/// <summary>
		/// The setters return nothing, so success shows only as the absence of a fault.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		void SetDeviceInfo([NotNull] RequestSetDeviceInfo request);

		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		void SetDeviceProperties([NotNull] RequestSetDeviceProperties request);
	}
}
