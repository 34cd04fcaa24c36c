/*
 * Discovery message sent as XML through MessageEncoder, with members written in their Order
 * values. The three constructors fix which payload each message type carries. A Probe carries only
 * a DeviceFilter and every other type carries a DeviceInfo. A ProbeMatch built with relatesTo also
 * needs that id.
 */
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.Contracts.Discovery;
using System;
using System.Net;
using System.Runtime.Serialization;

namespace BelneVel.DiscoveryService
{
    [DataContract(Namespace = "BelneVel.Contracts")]
    public class Request
    {
        [DataMember(IsRequired = true, Order = 0)]
        public MessageType Action;

        [DataMember(Order = 1)]
        public DeviceInfo Device;

        [DataMember(Order = 2)]
        public DeviceFilter Filter;
        
        [DataMember(IsRequired = true, Order = 3)]
        public string MessageID;

        [DataMember(Order = 4)]
        public string RelatesTo;

        /// <summary>
        /// Not a data member, so it never travels in the XML; the receive handlers read the
        /// sender's address from it.
        /// </summary>
        public IPEndPoint RemoteEP;

        /// <summary>
        /// Constructor for messages without RelatesTo; Probe is refused here because it carries a
        /// filter, not a device.
        /// </summary>
        public Request(string id, MessageType type, DeviceInfo device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            if (type == MessageType.Probe)
                throw new InvalidOperationException("Probe needs a valid filter!");
            Action = type;
            MessageID = id;
            Device = device;
        }

        public Request(string id, string relatesTo, MessageType type, DeviceInfo device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            switch (type)
            {
                case MessageType.Probe:
                    throw new InvalidOperationException("Probe needs a valid filter!");
                // A match has to name the probe it answers, because the finder looks the probe up
                // by this value; other types may leave it empty.
                case MessageType.ProbeMatch:
                    if (string.IsNullOrEmpty(relatesTo))
                        throw new ArgumentException("A probe match needs a valid related id!");
                    break;
            }
            Action = type;
            MessageID = id;
            Device = device;
            RelatesTo = relatesTo;
        }

        public Request(string id, MessageType type, DeviceFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            // For example, new Request(id, MessageType.Hello, filter) throws here, while the same
            // call with MessageType.Probe succeeds.
            if (type != MessageType.Probe)
                throw new InvalidOperationException(type + " needs a valid device info!");
            Action = type;
            MessageID = id;
            Filter = filter;
        }
    }
}
