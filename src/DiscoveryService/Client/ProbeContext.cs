/*
 * Adds what a probe needs to FindContext: the filter sent in the request and an optional callback
 * run for each matching device as it arrives.
 */
using System;
using BelneVel.Contracts.Discovery;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.DiscoveryService.Client
{
    internal class ProbeContext : FindContext
    {
        public IncrementalResultsCallback IncrementalResultsCallback { get; private set; }

        public DeviceFilter Probe { get; private set; }

        public ProbeContext(DeviceFilter probe, TimeSpan findDuration, [CanBeNull] IncrementalResultsCallback incrementalCallback)
            : base(findDuration)
        {
            // The filter is required because Request's filter constructor rejects null.
            if (probe == null)
                throw new ArgumentNullException(nameof(probe));
            Probe = probe;
            IncrementalResultsCallback = incrementalCallback;
        }
    }
}
