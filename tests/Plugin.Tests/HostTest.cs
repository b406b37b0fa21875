using System;
using System.IO;
using Resto.Front.Api.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>The plugin started on the host stand-in, as iikoFront starts it.</summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly StringWriter Output = new();
        /// <summary>
        /// A new GUID-named path under the temp folder for each instance, so configs saved by one
        /// test never reach another; nothing here creates the directory itself.
        /// </summary>
        protected readonly string ConfigsDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        protected readonly FrontHost Host;
        protected readonly EntryPoint Plugin;

        protected HostTest(string input = "")
        {
            Host = new FrontHost(new StringReader(input), Output, "1234", ConfigsDirectory);
            Plugin = new EntryPoint();
        }

        /// <summary>Runs a host command; returns what it printed.</summary>
        protected string Execute(string command)
        {
            // Only the text printed after this offset is returned, which leaves out startup output
            // and the output of earlier commands.
            var start = Output.ToString().Length;
            Host.Execute(command);
            return Output.ToString().Substring(start);
        }

        public void Dispose() => Plugin.Dispose();
    }
}
