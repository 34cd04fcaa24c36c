/*
 * Turns incoming Bye, Hello and ProbeMatch discovery messages into calls on an IFinder. The
 * constructor registers one handler per message type in the ServiceOperations table inherited from
 * DiscoService. Bye and Hello stamp the sender's IP onto the device and raise the matching event.
 * ProbeMatch is passed on whole so the finder can match it to a running probe. All three handlers
 * share one lock, drop any exception and return null.
 */
using System;
using BelneVel.DiscoveryService.Implementation;

namespace BelneVel.DiscoveryService.Client
{
    internal class ClientDiscoService : DiscoService
    {
        private readonly IFinder m_client;
        private readonly object m_threadLock = new object();

        public ClientDiscoService(IFinder client)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            m_client = client;
            // Dictionary Add throws on a repeated key, so each message type can be registered once
            // per instance.
            ServiceOperations.Add(MessageType.Bye, ProcessBye);
            ServiceOperations.Add(MessageType.Hello, ProcessHello);
            ServiceOperations.Add(MessageType.ProbeMatch, ProcessProbeMatch);
        }

        public byte[] ProcessBye(Request req)
        {
            if (req == null) throw new ArgumentNullException("req");
            // The same lock guards all three handlers, so the finder and event subscribers never
            // get two messages from this service at once.
            lock (m_threadLock)
            {
                try
                {
                    if (req.Action != MessageType.Bye)
                        throw new InvalidOperationException("Bye with invalid request!");
                    var deviceInfo = req.Device;
                    // Replaces the address the device reported with the address the datagram came
                    // from; RemoteEP is not a data member, so it has to be set on the Request
                    // before this runs.
                    deviceInfo.BaseAddress = req.RemoteEP.Address.ToString();
                    m_client.RaiseByeEvent(new DiscoveryEventArgs(deviceInfo, req.Action));
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        public byte[] ProcessHello(Request req)
        {
            if (req == null) throw new ArgumentNullException("req");
            lock (m_threadLock)
            {
                try
                {
                    if (req.Action != MessageType.Hello)
                        throw new InvalidOperationException("Hello with invalid request!");
                    var deviceInfo = req.Device;
                    deviceInfo.BaseAddress = req.RemoteEP.Address.ToString();
                    m_client.RaiseHelloEvent(new DiscoveryEventArgs(deviceInfo, req.Action));
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        public byte[] ProcessProbeMatch(Request req)
        {
            if (req == null) throw new ArgumentNullException("req");
            lock (m_threadLock)
            {
                try
                {
                    if (req.Action != MessageType.ProbeMatch)
                        throw new InvalidOperationException("ProbeMatch with invalid request!");
                    m_client.ProbeMatchOperation(req);
                }
                catch (Exception)
                {
                }
                return null;
            }
        }
    }
}
