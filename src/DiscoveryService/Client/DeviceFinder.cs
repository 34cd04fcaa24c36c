/*
 * Finds devices on the local network with a timed probe and reports unsolicited Hello and Bye
 * announcements. Construction opens one multicast host per local IPv4 address, all feeding a
 * ClientDiscoService that calls back through IFinder. A probe is registered in FindCorrelator
 * under its FindId, sent from per-probe receive hosts and given a one-shot timer. ProbeMatch
 * replies whose RelatesTo names that id are added to the context's Results. The timer or
 * CancelProbe ends the find through CompleteFind, after which EndProbe or Probe returns the
 * results read-only.
 */
using System;
using System.Collections.Generic;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.Contracts.Discovery;
using BelneVel.CoreUtil.Attributes;
using BelneVel.DiscoveryService.Implementation;
using System.Net.Sockets;

namespace BelneVel.DiscoveryService.Client
{
    /// <summary>
    /// Carries a device and the message type that produced it to ByeEvent and HelloEvent
    /// subscribers; Device may be null.
    /// </summary>
    public class DiscoveryEventArgs : EventArgs
    {
        public MessageType Action { get; private set; }

        public DeviceInfo Device { get; private set; }

        public DiscoveryEventArgs([CanBeNull] DeviceInfo device, MessageType action)
        {
            Device = device;
            Action = action;
        }
    }

    public sealed class DeviceFinder : IFinder, IDisposable
    {
        public static readonly TimeSpan DefaultDuration = TimeSpan.FromSeconds(20.0);
        internal ClientDiscoService ClientDiscoveryService;
        private bool disposed;
        private FindCorrelator findCorrelator;
        /// <summary>
        /// Read when each host is created, and pushed to the existing multicast hosts by the
        /// property setter.
        /// </summary>
        private bool ignoreRequestFromThisIP;

        public bool IgnoreRequestFromThisIP
        {
            get { return ignoreRequestFromThisIP; }
            set
            {
                if (ignoreRequestFromThisIP == value)
                    return;
                ignoreRequestFromThisIP = value;
                // Only the long-lived multicast hosts are updated here; receive hosts of a probe
                // already sent keep the value they were created with.
                foreach (var udpServiceHost in udpServiceHostList)
                    udpServiceHost.IgnoreRequestFromLocalIP = ignoreRequestFromThisIP;
            }
        }

        public bool IsDisposed
        {
            get { return disposed; }
        }

        private readonly List<UdpMulticastServiceHost> udpServiceHostList = new List<UdpMulticastServiceHost>();

        public event EventHandler<DiscoveryEventArgs> ByeEvent;

        public event EventHandler<DiscoveryEventArgs> HelloEvent;

        public DeviceFinder()
        {
            Initialize();
        }

        /// <summary>
        /// Runs only when Dispose was not called; Dispose(false) touches no hosts and only marks
        /// the finder disposed.
        /// </summary>
        ~DeviceFinder()
        {
            Dispose(false);
        }

        public IAsyncResult BeginProbe(
          DeviceFilter criteria,
          TimeSpan duration,
          IncrementalResultsCallback incrementalResultsCallback,
          AsyncCallback asyncCallback,
          object asyncState)
        {
            if (criteria == null)
                throw new ArgumentNullException(nameof(criteria));

            // Only positive durations are accepted, because the duration becomes the one-shot
            // timer's due time.
            if (duration <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(duration));

            var probeContext = new ProbeContext(criteria, duration, incrementalResultsCallback);
            // The FindAsyncResult constructor links itself to the context, and CompleteFind later
            // uses that link to complete it.
            var findAsyncResult = new FindAsyncResult(probeContext, asyncCallback, asyncState);
            // StartFind runs on another thread, so BeginProbe returns before the probe is sent; a
            // failure there completes the find with that error and does not reach this caller.
            new Action<ProbeContext>(StartFind).BeginInvoke(probeContext, null, null);
            return findAsyncResult;
        }

        public void CancelProbe(IAsyncResult asyncResult)
        {
            FindAsyncResult findAsyncResult = FindAsyncResult.Validate(asyncResult);
            // Completes the find early with no error; if the timer already fired, CompleteFind
            // finds nothing to remove and returns.
            CompleteFind(findAsyncResult.Context);
        }

        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            catch (Exception exception)
            {
                Console.WriteLine($"DeviceFinder.Dispose: Dispose failed by: {exception}");
            }

            GC.SuppressFinalize(this);
        }

        public IList<DeviceInfo> EndProbe(IAsyncResult asyncResult)
        {
            FindAsyncResult findAsyncResult = FindAsyncResult.Validate(asyncResult);
            findAsyncResult.End();
            return findAsyncResult.Context.Results.AsReadOnly();
        }

        public IList<DeviceInfo> Probe(DeviceFilter criteria)
        {
            return Probe(criteria, DefaultDuration);
        }

        public IList<DeviceInfo> Probe(DeviceFilter criteria, TimeSpan duration)
        {            
            // Same path as the asynchronous API, with no callbacks; Results is read only after End
            // returns.
            var findAsyncResult = (FindAsyncResult) BeginProbe(criteria, duration, null, null, null);
            findAsyncResult.End();
            return findAsyncResult.Context.Results.AsReadOnly();
        }

        void IFinder.ProbeMatchOperation(Request message)
        {
            // Only ProbeMatch messages whose RelatesTo names a registered find yield a context;
            // every other message is dropped.
            if (ValidateResponseMessage(message) is ProbeContext probeContext && message != null)
            {
                lock (probeContext)
                {
                    // Checked again under the context lock, because CompleteFind removes the find
                    // under the same lock; once it has, late matches are not added.
                    if (!findCorrelator.IsActive(probeContext))
                        return;
                    var device = message.Device;
                    if (device == null)
                        return;
                    // Records the sender's IP as the device address, as ClientDiscoService does
                    // for Hello and Bye.
                    device.BaseAddress = message.RemoteEP.Address.ToString();
                    probeContext.Results.Add(device);
                    if (probeContext.IncrementalResultsCallback != null)
                        probeContext.IncrementalResultsCallback(device);
                }
            }
        }

        void IFinder.RaiseByeEvent(DiscoveryEventArgs byeEventArgs)
        {
            var byeEvent = ByeEvent;
            if (byeEvent == null)
                return;
            byeEvent(this, byeEventArgs);
        }

        void IFinder.RaiseHelloEvent(DiscoveryEventArgs helloEventArgs)
        {
            var helloEvent = HelloEvent;
            if (helloEvent == null)
                return;
            helloEvent(this, helloEventArgs);
        }

        internal void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            // The hosts are managed objects, so they are disposed only on the Dispose path and not
            // from the finalizer.
            if (disposing && udpServiceHostList != null)
            {
                foreach (var udpServiceHost in udpServiceHostList)
                    udpServiceHost.Dispose();
                udpServiceHostList.Clear();
            }

            disposed = true;
        }

        private static byte[] BuildProbeRequest(ProbeContext context)
        {
            // The probe's message id is the FindId; replies carry it back in RelatesTo, and
            // ValidateResponseMessage uses it to find this context.
            var request = new Request(context.FindId, MessageType.Probe, context.Probe);
            return MessageEncoder.SerializeToBuffer(request);
        }

        private void CompleteFind(FindContext context, Exception error)
        {
            // RemoveFind succeeds once per find, so a timeout racing a cancel completes it only
            // once. The context lock waits for a match being added, as ProbeMatchOperation takes it.
            lock (context)
            {
                if (!findCorrelator.RemoveFind(context))
                    return;
            }
            context.StopTimer();
            context.AsyncResult.Complete(error);

            // Receive hosts live only as long as the find; the long-lived multicast hosts stay
            // open.
            context.ReceiveHostList.ForEach(host => host.Dispose());
        }

        private void CompleteFind(FindContext context)
        {
            CompleteFind(context, null);
        }

        private void Initialize()
        {
            findCorrelator = new FindCorrelator();
            disposed = false;
            ClientDiscoveryService = new ClientDiscoService(this);

            var localAddresses = NetworkInfo.GetLocalAddresses();
            foreach (var localAddress in localAddresses)
            {
                try
                {
                    // An address whose host cannot be created is logged and skipped, so the finder
                    // can end up with fewer hosts than addresses, or none.
                    var udpServiceHost = new UdpMulticastServiceHost(ClientDiscoveryService, localAddress)
                    {
                        IgnoreRequestFromLocalIP = ignoreRequestFromThisIP
                    };
                    udpServiceHostList.Add(udpServiceHost);
                }
                catch (SocketException socketException)
                {
                    Console.WriteLine(socketException);
                }
            }
        }

        private void SendProbe(ProbeContext context)
        {
            // Addresses are read again for each probe, so interfaces that came up after
            // construction are probed too.
            var localAddresses = NetworkInfo.GetLocalAddresses();
            if (localAddresses.Length == 0)
                return;
            var request = BuildProbeRequest(context);

            var udpSocketList = new List<UdpSocket>(localAddresses.Length);

            foreach (var localAddress in localAddresses)
            {
                try
                {
                    // One receive host per local address, constructed with port 60810; its socket
                    // is collected so the request is sent from it.
                    var receiveHost = new UdpReceiveServiceHost(ClientDiscoveryService, localAddress, 60810)
                    {
                        IgnoreRequestFromLocalIP = ignoreRequestFromThisIP
                    };
                    context.ReceiveHostList.Add(receiveHost);
                    udpSocketList.Add(receiveHost.UdpSocket);
                }
                catch (SocketException socketException)
                {
                    Console.WriteLine(socketException);
                }
            }

            UdpMessageSender.SendWithBackoff(request, udpSocketList);
        }

        private void StartFind(ProbeContext context)
        {
            try
            {
                findCorrelator.AddFind(context);
                SendProbe(context);
                // The timer starts after sending, so the full duration counts from the send.
                context.StartTimer(TimerExpired);
            }
            catch (Exception error)
            {
                // Removes the find and disposes any hosts already opened; the error completes the
                // find, so EndProbe rethrows it.
                CompleteFind(context, error);
                throw;
            }
        }

        private void TimerExpired(object state)
        {
            var findContext = (FindContext) state;
            CompleteFind(findContext);
        }

        private FindContext ValidateResponseMessage(Request message)
        {
            var relatesTo = message.RelatesTo;
            var messageId = message.MessageID;
            if (message.Action != MessageType.ProbeMatch)
                return null;
            // Deserialization does not run Request's constructors, so a received message can lack
            // these ids despite the constructor checks.
            if ((relatesTo == null) || (messageId == null))
                return null;
            return findCorrelator.LookupFind(relatesTo);
        }
    }
}
