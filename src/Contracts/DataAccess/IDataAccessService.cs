using System.ServiceModel;

using BelneVel.CoreUtil.ExceptionHandling;
using BelneVel.Contracts.Security;
using JetBrains.Annotations;

namespace BelneVel.Contracts.DataAccess
{
	/// <summary>
	/// Service interface of the dataaccess service of the controller.
	/// </summary>
	[ServiceContract(Namespace = "BelneVel.Contracts")]
	public interface IDataAccessService : IRolesService
	{
		/// <summary>
		/// Reads the datapackages of a list of <see cref="DataIdentifier"/> config elements.
		/// </summary>
		/// <param name="request">Read request object with all information about what to read</param>
		/// <returns>Response with the read datapackages</returns>
		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		[NotNull]
		ResponseReadDataAccess Read([NotNull] RequestReadDataAccess request);

		/// <summary>
		/// Writes all datapackages of the given <see cref="DataValue"/> config elements.
		/// </summary>
		/// <param name="request">Write request object with all information about which datapackages should be written.</param>
		/// <returns>Response with the write MessageInfo objects or null if calculations was successful</returns>
		[OperationContract]
		[FaultContract(typeof (MessageInfo))]
		[NotNull]
		ResponseWriteDataAccess Write([NotNull] RequestWriteDataAccess request);
	}
}
