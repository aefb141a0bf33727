extern alias Sim;
using System;

namespace QuaveFen.Tests
{
    /// <summary>
    /// The controller stand-in behind 127.0.0.1:502 for one test; only a test constructs it
    /// unlocked.
    /// </summary>
    public sealed class Regler : IDisposable
    {
        public readonly Sim::Simulator.ReglerSimulator Simulator;

        public Regler(bool Freigeschaltet = false)
        {
            Simulator = new Sim::Simulator.ReglerSimulator(Freigeschaltet);
            Simulator.StarteTcp(502);
        }

        public void Dispose()
        {
            Simulator.StoppeTcp();
        }
    }
}
