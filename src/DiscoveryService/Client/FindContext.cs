/*
 * Holds the state of one find shared by the sending, receiving and completing paths: a GUID-based
 * FindId, the collected results, the receive hosts to close and a one-shot timer.
 */
using System;
using System.Collections.Generic;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.DiscoveryService.Implementation;
using System.Threading;

namespace BelneVel.DiscoveryService.Client
{
    internal abstract class FindContext
    {
        private Timer timer;

        public FindAsyncResult AsyncResult { get; set; }

        public TimeSpan FindDuration { get; private set; }

        public string FindId { get; private set; }

        public List<UdpReceiveServiceHost> ReceiveHostList { get; private set; }

        public List<DeviceInfo> Results { get; private set; }

        protected FindContext(TimeSpan findDuration)
        {
            ReceiveHostList = new List<UdpReceiveServiceHost>();
            // A fresh GUID per context keeps the ids of concurrent finds from colliding in
            // FindCorrelator.
            FindId = "urn:uuid:" + Guid.NewGuid().ToString();
            FindDuration = findDuration;
            Results = new List<DeviceInfo>();
        }

        public void StartTimer(TimerCallback callback)
        {
            lock (this)
            {
                // A zero period makes the timer fire once, after FindDuration, passing this
                // context as its state.
                timer = new Timer(callback, this, FindDuration, TimeSpan.Zero);
            }
        }

        public void StopTimer()
        {
            lock (this)
            {
                // Setting the field to null makes a second StopTimer a no-op.
                if (timer == null)
                    return;
                timer.Dispose();
                timer = null;
            }
        }
    }
}
