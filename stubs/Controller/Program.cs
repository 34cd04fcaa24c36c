// Stand-in for a robot controller, which cannot be had here: it answers the discovery probes of
// DeviceFinder and serves the controller's "DataAccess" WCF service for DataAccessFacade.
// Start: Controller.exe --id ID --cell CELL [--project GUID --version X.Y] [--roles R1,R2] [--port N]
// It runs until its standard input ends or reads the line "stop", then says Bye and exits.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelneVel.Contracts.Behaviors;
using BelneVel.Contracts.DataAccess;
using BelneVel.Contracts.DeviceInfoService;
using Version = BelneVel.Contracts.Version;

namespace BelneVel.Stubs.Controller
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
                options[args[i]] = args[i + 1];
            if (!options.ContainsKey("--id") || !options.ContainsKey("--cell"))
            {
                Console.Error.WriteLine("usage: Controller.exe --id ID --cell CELL [--project GUID --version X.Y] [--roles R1,R2] [--port N]");
                return 2;
            }

            var device = new DeviceInfo(options["--id"], options["--cell"],
                options.TryGetValue("--project", out var project) ? Guid.Parse(project) : Guid.Empty, string.Empty);
            if (options.TryGetValue("--version", out var version))
                device.CurrentProjectVersion = Version.Parse(version);
            var roles = options.TryGetValue("--roles", out var r) ? r.Split(',') : new string[0];
            var port = options.TryGetValue("--port", out var p) ? int.Parse(p) : 49002;

            var address = $"net.tcp://localhost:{port}/DataAccess";
            var host = new ServiceHost(new DataAccessService(roles));
            var endpoint = host.AddServiceEndpoint(typeof(IDataAccessService), new NetTcpBinding(SecurityMode.None, true), address);
            endpoint.Behaviors.Add(new CultureBehavior());
            host.Open();

            using (var discovery = new Discovery(device))
            {
                Console.WriteLine($"Controller {device.Id} in cell {device.CellId} listening: discovery port 60809, {address}");
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "stop")
                {
                }
            }

            host.Close();
            Console.WriteLine($"Controller {device.Id} stopped");
            return 0;
        }
    }
}
