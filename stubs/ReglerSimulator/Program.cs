// Stand-in for the multi-zone temperature controller (a device), not the device's firmware: the
// console start of ReglerSimulator. It never unlocks the controller and has no option to.
//
//   mono ReglerSimulator.exe                    Modbus TCP on 127.0.0.1:502
//   mono ReglerSimulator.exe --tcp[=PORT]       Modbus TCP on 127.0.0.1:PORT (502)
//   mono ReglerSimulator.exe --rtu-stdio        Modbus RTU on stdin/stdout (socat ... EXEC:)
//   mono ReglerSimulator.exe --rtu=PFAD         Modbus RTU on a pty (the other end of a socat pair)
//   --adresse=N                                 unit address (1)
// TCP and RTU may be combined; they then share one controller. Messages go to stderr.
using System;
using System.IO;
using System.Threading;

namespace Simulator
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int TcpPort = -1;
            bool RtuStdio = false;
            string RtuPfad = null;
            byte Adresse = 1;

            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if (a == "--tcp")
                    TcpPort = 502;
                else if (a.StartsWith("--tcp="))
                    TcpPort = Convert.ToInt32(a.Substring(6));
                else if (a == "--rtu-stdio")
                    RtuStdio = true;
                else if (a == "--rtu" && i + 1 < args.Length)
                    RtuPfad = args[++i];
                else if (a.StartsWith("--rtu="))
                    RtuPfad = a.Substring(6);
                else if (a.StartsWith("--adresse="))
                    Adresse = Convert.ToByte(a.Substring(10));
                else
                {
                    Console.Error.WriteLine("Aufruf: ReglerSimulator.exe [--tcp[=PORT]] [--rtu-stdio | --rtu=PFAD] [--adresse=N]");
                    return 2;
                }
            }
            if (TcpPort < 0 && !RtuStdio && RtuPfad == null)
                TcpPort = 502;

            ReglerSimulator Regler = new ReglerSimulator(false, Adresse);

            if (TcpPort >= 0)
            {
                int Port = Regler.StarteTcp(TcpPort);
                Console.Error.WriteLine("ReglerSimulator: Modbus TCP auf 127.0.0.1:" + Port + ", Geräteadresse " + Adresse);
            }

            if (RtuStdio)
            {
                Console.Error.WriteLine("ReglerSimulator: Modbus RTU auf stdin/stdout, Geräteadresse " + Adresse);
                Regler.StarteRtu(Console.OpenStandardInput(1), Console.OpenStandardOutput(1)).Join();
                return 0;
            }

            if (RtuPfad != null)
            {
                Console.Error.WriteLine("ReglerSimulator: Modbus RTU auf " + RtuPfad + ", Geräteadresse " + Adresse);
                // Endet die Leitung (das andere Ende verschwindet), wird der Pfad neu geöffnet
                while (true)
                {
                    try
                    {
                        using (FileStream Ein = new FileStream(RtuPfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
                        using (FileStream Aus = new FileStream(RtuPfad, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
                        {
                            Regler.StarteRtu(Ein, Aus).Join();
                        }
                    }
                    catch (IOException x)
                    {
                        Console.Error.WriteLine("ReglerSimulator: " + x.Message);
                    }
                    catch (UnauthorizedAccessException x)
                    {
                        Console.Error.WriteLine("ReglerSimulator: " + x.Message);
                    }
                    Thread.Sleep(500);
                }
            }

            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
