using System;
using System.Collections.Generic;
using BelneVel.Contracts.DataAccess;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.Contracts.Discovery;
using BelneVel.DiscoveryService.Client;
using BelneVel.OnlineServicesFacade;

namespace BelneVel.Example
{
    /// <summary>
    /// Finds the controllers of a cell (or all of them), then writes a value on each and reads it
    /// back together with one that was never written. Usage: Example.exe [CELL]
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var filter = args.Length > 0 ? new DeviceFilter(args[0]) : DeviceFilter.All;
            IList<DeviceInfo> controllers;
            using (var finder = new DeviceFinder())
                controllers = finder.Probe(filter, TimeSpan.FromSeconds(3));
            Console.WriteLine($"{filter}: {controllers.Count} controller(s) found");

            foreach (var controller in controllers)
            {
                Console.WriteLine("Found " + controller);
                using (var facade = new DataAccessFacade(controller))
                {
                    var counter = new DataIdentifier("Counter", "Example");
                    var error = facade.Write(new DataValue { Identifier = counter, Values = new[] { new TimestampedValue(42) } });
                    Console.WriteLine($"Wrote {counter} = 42: {error?.ToString() ?? "ok"}");
                    foreach (var value in facade.Read(new[] { counter, new DataIdentifier("NeverWritten", "Example") }))
                        Console.WriteLine($"Read {value.Identifier}: {value.CurrentValue?.Value ?? "(no value)"}, Exists {value.Exists}");
                }
            }
        }
    }
}
