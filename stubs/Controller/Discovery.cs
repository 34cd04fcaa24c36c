// Stand-in for a robot controller: its discovery side. It announces itself with Hello and Bye on
// the discovery group and answers each matching Probe once with a ProbeMatch to the prober.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.DiscoveryService;
using BelneVel.DiscoveryService.Implementation;

namespace BelneVel.Stubs.Controller
{
    internal sealed class Discovery : IDisposable
    {
        private static readonly IPEndPoint Group = new IPEndPoint(IPAddress.Parse("239.255.255.19"), 60809);
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Request));

        private readonly DeviceInfo device;
        private readonly Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        private readonly HashSet<string> answered = new HashSet<string>();
        private readonly Thread receiver;

        public Discovery(DeviceInfo device)
        {
            this.device = device;
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Bind(new IPEndPoint(IPAddress.Any, Group.Port));
            foreach (var address in NetworkInfo.GetLocalAddresses())
                socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(Group.Address, address));
            receiver = new Thread(Receive) { IsBackground = true };
            receiver.Start();
            Announce(MessageType.Hello);
        }

        public void Dispose()
        {
            Announce(MessageType.Bye);
            socket.Close();
        }

        private static string NewId()
        {
            return "urn:uuid:" + Guid.NewGuid();
        }

        private void Announce(MessageType type)
        {
            var message = Encode(new Request(NewId(), type, device));
            foreach (var address in NetworkInfo.GetLocalAddresses())
            {
                using (var sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    sender.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, address.GetAddressBytes());
                    sender.SendTo(message, Group);
                }
            }
            Console.WriteLine($"{type} sent");
        }

        private void Receive()
        {
            var buffer = new byte[4096];
            while (true)
            {
                EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try
                {
                    length = socket.ReceiveFrom(buffer, ref sender);
                }
                catch (Exception)
                {
                    return;
                }

                Request probe;
                try
                {
                    using (var reader = XmlDictionaryReader.CreateTextReader(buffer, 0, length, Encoding.UTF8, XmlDictionaryReaderQuotas.Max, null))
                        probe = (Request)Serializer.ReadObject(reader);
                }
                catch (SerializationException)
                {
                    continue;
                }

                if (probe.Action != MessageType.Probe || probe.Filter == null || !answered.Add(probe.MessageID))
                    continue;
                var match = probe.Filter.Match(device);
                Console.WriteLine($"Probe {probe.MessageID} from {sender} with {probe.Filter}: {(match ? "match" : "no match")}");
                if (match)
                    socket.SendTo(Encode(new Request(NewId(), probe.MessageID, MessageType.ProbeMatch, device)), sender);
            }
        }

        private static byte[] Encode(Request request)
        {
            var stream = new MemoryStream();
            using (var writer = XmlDictionaryWriter.CreateTextWriter(stream, Encoding.UTF8, false))
                Serializer.WriteObject(writer, request);
            return stream.ToArray();
        }
    }
}
