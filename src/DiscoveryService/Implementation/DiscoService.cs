/*
 * Base class holding a map from message type to handler; subclasses fill it in through
 * ServiceOperations, whose getter exposes the mutable table.
 */
using System.Collections.Generic;

namespace BelneVel.DiscoveryService.Implementation
{
    internal abstract class DiscoService
    {
        public IDictionary<MessageType, ProcessRequest> ServiceOperations
        {
            get { return serviceOperations; }
        }

        private readonly IDictionary<MessageType, ProcessRequest> serviceOperations =
            new Dictionary<MessageType, ProcessRequest>();
    }
}
