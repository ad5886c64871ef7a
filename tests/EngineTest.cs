using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArCards.Tests
{
    // Every test starts on a fresh engine with an empty device folder.
    public abstract class EngineTest : IDisposable
    {
        protected readonly string Device;
        readonly StringWriter log = new StringWriter();
        readonly TextWriter stdout = Console.Out;

        protected EngineTest()
        {
            Device = Path.Combine(Path.GetTempPath(), "arcards-test-" + Guid.NewGuid().ToString("N"));
            Engine.Reset(Device);
            Console.SetOut(log);
        }

        // What the engine and the project printed so far.
        protected string Log { get { return log.ToString(); } }

        // Runs the check on a device set to another culture (a comma as decimal separator for de-DE).
        protected static void InCulture(string name, Action check)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try
            {
                check();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        public virtual void Dispose()
        {
            Console.SetOut(stdout);
            Engine.Reset(Path.Combine(Path.GetTempPath(), "arcards-test-idle"));
            if (Directory.Exists(Device))
            {
                Directory.Delete(Device, true);
            }
        }
    }

    // A test that plays the player's commands through the example host, on the same fresh device.
    public abstract class HostTest : EngineTest
    {
        protected readonly Example.Host host;

        protected HostTest()
        {
            host = new Example.Host(Device);
        }

        protected void Run(params string[] commands)
        {
            foreach (string c in commands)
            {
                host.Execute(c);
            }
        }
    }
}
