// Stand-in for a robot controller: its "DataAccess" WCF service. It keeps every written value in
// memory and reads them back; what it returns comes only from what was written or its arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BelneVel.Contracts.DataAccess;
using BelneVel.Contracts.Security;
using BelneVel.CoreUtil.ExceptionHandling;

namespace BelneVel.Stubs.Controller
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal sealed class DataAccessService : IDataAccessService
    {
        private readonly Dictionary<DataIdentifier, DataValue> values = new Dictionary<DataIdentifier, DataValue>();
        private readonly string[] roles;

        public DataAccessService(string[] roles)
        {
            this.roles = roles;
        }

        public GetRolesResult GetRoles(GetRolesRequest request)
        {
            Log($"GetRoles {request.ServiceName} {request.OperationName}");
            return new GetRolesResult { Roles = roles, DefaultRole = "Anonymous" };
        }

        public ResponseReadDataAccess Read(RequestReadDataAccess request)
        {
            Log("Read " + string.Join(", ", request.Identifiers.Select(i => i.FullName)));
            var unnamed = request.Identifiers.FirstOrDefault(i => string.IsNullOrEmpty(i.Name));
            if (unnamed != null)
            {
                var error = new MessageInfo(ExceptionSource.Unknown, 100) { Message = "A data identifier needs a name." };
                throw new FaultException<MessageInfo>(error, error.Message);
            }

            lock (values)
            {
                return new ResponseReadDataAccess
                {
                    DataValues = request.Identifiers.Select(i => values.TryGetValue(i, out var value)
                        ? value
                        : new DataValue { Identifier = i, Error = new MessageInfo(ExceptionSource.Unknown, 101) { Message = i.FullName + " does not exist." } }).ToArray()
                };
            }
        }

        public ResponseWriteDataAccess Write(RequestWriteDataAccess request)
        {
            Log("Write " + string.Join(", ", request.DataValues.Select(v => v.ToString())));
            var errors = new List<MessageInfo>();
            lock (values)
            {
                foreach (var value in request.DataValues)
                {
                    if (string.IsNullOrEmpty(value.Identifier?.Name))
                        errors.Add(new MessageInfo(ExceptionSource.Unknown, 100) { Message = "A data value needs a name; it was not written." });
                    else
                        values[value.Identifier] = value;
                }
            }

            return new ResponseWriteDataAccess { Errors = errors.Count == 0 ? null : errors.ToArray() };
        }

        private static void Log(string request)
        {
            Console.WriteLine($"{request} [culture {Thread.CurrentThread.CurrentUICulture.Name}]");
        }
    }
}
