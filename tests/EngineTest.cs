using System;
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
}
