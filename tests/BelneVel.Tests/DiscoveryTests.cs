/*
 * These tests check DeviceFinder against real StandIn controller processes, each started with an
 * id, a cell and a port. Probe and BeginProbe/EndProbe are checked for filtering and cancellation,
 * HelloEvent and ByeEvent for announcements, and Probe and EndProbe for argument checks. Each
 * test's using blocks stop the StandIns and dispose the finder before the next test. Parallel runs
 * are turned off for the assembly, so the fixed ports never overlap between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.Contracts.Discovery;
using BelneVel.DiscoveryService.Client;
using Xunit;

namespace BelneVel.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void ProbeFindsOnlyTheControllerOfTheCell()
        {
            using (new StandIn("--id R1 --cell C1 --port 49201"))
            using (new StandIn("--id R2 --cell C2 --port 49202"))
            using (var finder = new DeviceFinder())
            {
                // R1 is in cell C1 and R2 is in C2, so filtering by C1 must leave exactly one
                // device.
                var found = finder.Probe(new DeviceFilter("C1"), TimeSpan.FromSeconds(2));

                var device = Assert.Single(found);
                Assert.Equal("R1", device.Id);
                Assert.Equal("C1", device.CellId);
                // Both StandIns run in the same namespace, so every device reports this shared
                // address whatever its port.
                Assert.Equal(StandIn.Address, device.BaseAddress);
            }
        }

        [Fact]
        public void BeginProbeReportsEachMatchAndCancelKeepsThem()
        {
            using (new StandIn("--id R1 --cell C1 --port 49201"))
            using (new StandIn("--id R2 --cell C2 --port 49202"))
            using (var finder = new DeviceFinder())
            {
                var reported = new List<DeviceInfo>();
                var both = new ManualResetEventSlim();
                var completed = new ManualResetEventSlim();
                var started = DateTime.UtcNow;
                // The one-minute timeout is far beyond the 30-second bound checked below, so the
                // test passes only if CancelProbe ends the probe early.
                var result = finder.BeginProbe(DeviceFilter.All, TimeSpan.FromMinutes(1), device =>
                {
                    reported.Add(device);
                    if (reported.Count == 2)
                        both.Set();
                }, r => completed.Set(), "state");

                // Cancelling only after both reports means a cancelled probe must still return
                // what it had already found.
                Assert.True(both.Wait(TimeSpan.FromSeconds(20)));
                finder.CancelProbe(result);
                var found = finder.EndProbe(result);

                // The completion callback must have run by the time EndProbe returns after a
                // cancel.
                Assert.True(completed.IsSet);
                Assert.Equal("state", result.AsyncState);
                Assert.True(DateTime.UtcNow - started < TimeSpan.FromSeconds(30));
                Assert.Equal(new[] { "R1", "R2" }, found.Select(d => d.Id).OrderBy(id => id));
                // EndProbe must return the devices in the same order the callback saw them.
                Assert.Equal(reported, found);
            }
        }

        [Fact]
        public void HelloAndByeAnnounceAController()
        {
            using (var finder = new DeviceFinder())
            {
                DiscoveryEventArgs hello = null, bye = null;
                // Hello and bye set the same event, so it is reset between the two waits.
                var heard = new ManualResetEventSlim();
                finder.HelloEvent += (s, e) => { hello = e; heard.Set(); };
                finder.ByeEvent += (s, e) => { bye = e; heard.Set(); };

                using (new StandIn("--id R3 --cell C3 --port 49203"))
                {
                    // Starting the StandIn should raise HelloEvent.
                    Assert.True(heard.Wait(TimeSpan.FromSeconds(10)));
                    // Without this reset, the wait after dispose would pass on the hello signal
                    // alone.
                    heard.Reset();
                }

                // Disposing the StandIn sends it "stop", which should raise ByeEvent.
                Assert.True(heard.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal("R3", hello.Device.Id);
                Assert.Equal(StandIn.Address, hello.Device.BaseAddress);
                Assert.Equal("R3", bye.Device.Id);
                Assert.Equal(StandIn.Address, bye.Device.BaseAddress);
            }
        }

        [Fact]
        public void ProbeArgumentsAreChecked()
        {
            using (var finder = new DeviceFinder())
            {
                Assert.Throws<ArgumentNullException>(() => finder.Probe(null, TimeSpan.FromSeconds(1)));
                Assert.Throws<ArgumentOutOfRangeException>(() => finder.Probe(DeviceFilter.All, TimeSpan.Zero));
                // The find's timer cannot take this duration: the probe fails instead of finding nothing.
                Assert.Throws<ArgumentOutOfRangeException>(() => finder.Probe(DeviceFilter.All, TimeSpan.MaxValue));
                // A delegate's BeginInvoke result is an IAsyncResult that the finder never issued,
                // so EndProbe rejects it.
                Assert.Throws<ArgumentException>(() => finder.EndProbe(new Action(() => { }).BeginInvoke(null, null)));
            }
        }
    }
}
