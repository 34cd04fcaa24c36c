/*
 * Client facade for the "DataAccess" endpoint that reads values by identifier and writes values,
 * in blocking and Begin/End forms. Each call copies its input into a request message and runs it
 * through FacadeBase, which checks disposal and translates exceptions. Begin methods return an
 * AsyncResultInternal tagged with the request, and End accepts only that wrapper and unwraps it
 * for the proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneVel.Contracts.DataAccess;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.CoreUtil.ExceptionHandling;

namespace BelneVel.OnlineServicesFacade
{
    public class DataAccessFacade : FacadeBase<IAsyncDataAccessService>, IDataAccessFacade
    {
        private const string DataAccessEndPointName = "DataAccess";

        /// <summary>
        /// Uses the base default, which is "localhost" with no credential provider.
        /// </summary>
        public DataAccessFacade()
        {
        }

        public DataAccessFacade(DeviceInfo target)
            : this(target, null)
        {
        }

        public DataAccessFacade(DeviceInfo target, ICredentialProvider credentialProvider)
            : base(target, credentialProvider)
        {
        }

        public DataAccessFacade(string targetAddress)
            : this(targetAddress, null)
        {
        }

        /// <summary>
        /// Only BaseAddress is set on the DeviceInfo built from the address.
        /// </summary>
        public DataAccessFacade(string targetAddress, ICredentialProvider credentialProvider)
            : this(new DeviceInfo {BaseAddress = targetAddress}, credentialProvider)
        {
        }

        [Obsolete("This facade should do auto recover when the proxy is in state faulted.")]
        public bool IsFaulted
        {
            get { return false; }
        }

        /// <summary>
        /// The base class reads this only when it first builds its invocation handler.
        /// </summary>
        protected override string GetEndPointName()
        {
            return DataAccessEndPointName;
        }

        /// <summary>
        /// Calls Dispose(false), which the base class ignores, so finalization releases nothing
        /// here.
        /// </summary>
        ~DataAccessFacade()
        {
            Dispose(false);
        }

        public DataValue[] EndRead(IAsyncResult asyncResult)
        {
            var resultWrapper = asyncResult as AsyncResultInternal;
            // A raw IAsyncResult or null throws ArgumentException.
            if (resultWrapper == null)
            {
                throw new ArgumentException("asyncResult");
            }

            // The tag is disposed, if it is disposable, whether or not the end call throws.
            try
            {
                var response = ExecuteAsyncEndRequest(p => p.EndRead(resultWrapper.OriginalResult), "Read");
                return response.DataValues;
            }
            finally
            {
                (resultWrapper.Tag as IDisposable)?.Dispose();
            }
        }

        public MessageInfo[] EndWrite(IAsyncResult result)
        {
            var asyncResult = result as AsyncResultInternal;
            if (asyncResult == null)
            {
                throw new ArgumentException("result");
            }

            try
            {
                var response = ExecuteAsyncEndRequest(p => p.EndWrite(asyncResult.OriginalResult), "Write");
                // A null Errors array becomes an empty one, so callers can iterate without a null
                // check.
                return response.Errors ?? new MessageInfo[0];
            }
            finally
            {
                (asyncResult.Tag as IDisposable)?.Dispose();
            }
        }


        /// <summary>
        /// Request data from the data access service
        /// </summary>
        public DataValue[] Read(IList<DataIdentifier> identifiers)
        {
            // The identifiers list must not be null: its Count sizes the request array, and CopyTo
            // then fills that array.
            var req =
                new RequestReadDataAccess
                {
                    Identifiers = new DataIdentifier[identifiers.Count]
                };
            identifiers.CopyTo(req.Identifiers, 0);
            var response = ExecuteRequest(p => p.Read(req), "Read");
            return response.DataValues;
        }

        public MessageInfo[] Write(IList<DataValue> values)
        {
            var req =
                new RequestWriteDataAccess
                {
                    DataValues = new DataValue[values.Count]
                };
            values.CopyTo(req.DataValues, 0);
            var response = ExecuteRequest(p => p.Write(req), "Write");
            return response.Errors ?? new MessageInfo[0];
        }

        /// <summary>
        ///     Request a data value from the data access service
        /// </summary>
        public DataValue Read(DataIdentifier identifier)
        {
            var req =
                new RequestReadDataAccess
                {
                    Identifiers = new[] {identifier}
                };
            var response = ExecuteRequest(p => p.Read(req), "Read");
            // Sends a one-element request and returns the first value, or null when the response
            // array is empty.
            return response.DataValues.FirstOrDefault();
        }


        public MessageInfo Write(DataValue value)
        {
            var req =
                new RequestWriteDataAccess
                {
                    DataValues = new[] {value}
                };
            var response = ExecuteRequest(p => p.Write(req), "Write");
            // Returns the first error, or null when Errors is null or empty.
            return response.Errors?.FirstOrDefault();
        }

        
        public IAsyncResult BeginRead(IList<DataIdentifier> identifiers, AsyncCallback userCallback, object asyncState)
        {
            var request =
                new RequestReadDataAccess
                {
                    Identifiers = new DataIdentifier[identifiers.Count]
                };
            identifiers.CopyTo(request.Identifiers, 0);

            // With a callback, the proxy completes into OnInvocationCompleted, and its
            // AsyncStateInternal carries the caller's callback, the caller's state and the
            // request. Without a callback, the caller's state goes straight to the proxy. The name
            // "Read" is passed explicitly because CallerMemberName would give "BeginRead".
            return userCallback != null
                ? new AsyncResultInternal(
                    ExecuteRequest(
                        p => p.BeginRead(request, OnInvocationCompleted, new AsyncStateInternal(userCallback, asyncState, request)),
                        "Read"), request)
                : new AsyncResultInternal(ExecuteRequest(p => p.BeginRead(request, null, asyncState), "Read"), request);
        }

        public IAsyncResult BeginWrite(IList<DataValue> values, AsyncCallback userCallback, object asyncState)
        {
            var request =
                new RequestWriteDataAccess
                {
                    DataValues = new DataValue[values.Count]
                };
            values.CopyTo(request.DataValues, 0);

            // Same scheme as BeginRead, with the write request as tag and "Write" as the name.
            return userCallback != null
                ? new AsyncResultInternal(
                    ExecuteRequest(
                        p => p.BeginWrite(request, OnInvocationCompleted, new AsyncStateInternal(userCallback, asyncState, request)),
                        "Write"), request)
                : new AsyncResultInternal(ExecuteRequest(p => p.BeginWrite(request, null, asyncState), "Write"), request);
        }
    }
}
