extern alias Sim;
using System;
using LibraryQuaveFen;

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

        /// <summary>A register of the stand-in as the controller holds it (function 3).</summary>
        public short Wert(ushort Adresse)
        {
            byte[] a = Simulator.Antwort(new byte[] { Simulator.Geraeteadresse, MyConst.MB_COMMAND_003_READ_PARAM, (byte)(Adresse >> 8), (byte)Adresse, 0, 1 });
            return (short)((a[3] << 8) | a[4]);
        }

        /// <summary>Writes a register of the stand-in behind the program's back (function 6).</summary>
        public void Setze(ushort Adresse, short Wert)
        {
            Simulator.Antwort(new byte[] { Simulator.Geraeteadresse, MyConst.MB_COMMAND_006_WRITE_PARAM, (byte)(Adresse >> 8), (byte)Adresse, (byte)(Wert >> 8), (byte)Wert });
        }
    }
}
