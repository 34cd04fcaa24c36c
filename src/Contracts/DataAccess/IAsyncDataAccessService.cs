/*
 * Begin/End pairs for Read and Write under the same contract name and namespace as
 * IDataAccessService, so a client can call the service asynchronously; each Begin result goes to
 * the matching End.
 */
using System;
using System.ServiceModel;

namespace BelneVel.Contracts.DataAccess
{
	/// <summary>
	/// The asynchronous version of <see cref="IDataAccessService"/>.
	/// </summary>
	[ServiceContract(Name = "IDataAccessService", Namespace = "BelneVel.Contracts")]
	public interface IAsyncDataAccessService : IDataAccessService
	{
		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginRead(RequestReadDataAccess request, AsyncCallback callback, object asyncState);

		ResponseReadDataAccess EndRead(IAsyncResult result);

		[OperationContract(AsyncPattern = true)]
		IAsyncResult BeginWrite(RequestWriteDataAccess request, AsyncCallback callback, object asyncState);

		ResponseWriteDataAccess EndWrite(IAsyncResult result);
	}
}
