/*
 * Starts the Controller executable under mono as a child process, inside the bv-ctrl network
 * namespace through "ip netns exec" unless told otherwise, and blocks until its output contains
 * "listening". A handler collects output lines into a locked list as they arrive, and Lines and
 * Logged read from it. Dispose sends "stop" on standard input and kills the process if it is still
 * running after 20 seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelneVel.Tests
{
    /// <summary>
    /// Runs the controller stand-in from stubs/Controller, in the bv-ctrl namespace unless told otherwise.
    /// </summary>
    internal sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Tests expect every device from a StandIn in the namespace to report this base address.
        /// </summary>
        public const string Address = "169.254.60.2";

        private readonly Process process;
        private readonly List<string> lines = new List<string>();
        private readonly ManualResetEventSlim listening = new ManualResetEventSlim();

        public StandIn(string arguments, bool inControllerNamespace = true)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output directory to the folder that holds the solution file.
            while (!File.Exists(Path.Combine(dir, "BelneVel.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            // The stubs project must already be built in Debug for net48.
            var exe = Path.Combine(dir, "stubs", "Controller", "bin", "Debug", "net48", "Controller.exe");
            var start = inControllerNamespace
                ? new ProcessStartInfo("ip", $"netns exec bv-ctrl mono {exe} {arguments}")
                : new ProcessStartInfo("mono", $"{exe} {arguments}");
            start.UseShellExecute = false;
            // Standard input is redirected only so Dispose can send the stop command.
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) =>
            {
                // A null line marks the end of the output stream.
                if (e.Data == null)
                    return;
                lock (lines)
                    lines.Add(e.Data);
                if (e.Data.Contains("listening"))
                    listening.Set();
            };
            // Reading starts only after the handler is attached, so no line is lost.
            process.BeginOutputReadLine();
            // If the process never reports listening within 30 seconds, it is killed and the
            // constructor throws, so the test fails instead of hanging.
            if (!listening.Wait(TimeSpan.FromSeconds(30)))
            {
                process.Kill();
                throw new TimeoutException("The controller stand-in did not start: " + arguments);
            }
        }

        public string[] Lines
        {
            get
            {
                // The output handler adds lines on another thread, so a copy is taken under the
                // lock.
                lock (lines)
                    return lines.ToArray();
            }
        }

        /// <summary>
        /// Waits a while for a line with the text, since the output is read asynchronously.
        /// </summary>
        public bool Logged(string text)
        {
            // Polls for up to ten seconds and returns false if no line ever contains the text.
            return SpinWait.SpinUntil(() => Lines.Any(l => l.Contains(text)), TimeSpan.FromSeconds(10));
        }

        public void Dispose()
        {
            process.StandardInput.WriteLine("stop");
            process.StandardInput.Close();
            // The stop command gets 20 seconds to end the process before it is killed.
            if (!process.WaitForExit(20000))
                process.Kill();
        }
    }
}
