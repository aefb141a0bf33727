/*
 * Checks the rules of Form1 and its Modbus classes by driving the real form and its private
 * members through Programm and Gui. The controller on the other side is simulated, over TCP or, in
 * the serial case, over a pair of pseudo-terminals. StillesFenster gives one form, started without
 * the read at start, that all tests of a class share through xUnit's class fixture, so each test
 * rebuilds f.Regler itself and must not rely on what another test left behind. Antworter plays a
 * Modbus TCP peer whose replies a lambda chooses, and Regel builds parameter lists and reads
 * private state. Tests that need a live connection start their own form and close it at the end.
 */
extern alias Sim;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using LibraryQuaveFen;
using Xunit;

namespace QuaveFen.Tests
{
    /// <summary>
    /// Form1 started over TCP 127.0.0.1 without the read at start, its cyclic and worker timers
    /// stopped, so only the test drives it.
    /// </summary>
    public sealed class StillesFenster : IDisposable
    {
        /// <summary>
        /// The form every test of the owning class works on; tests replace its Regler, zone list
        /// and queue freely.
        /// </summary>
        public readonly Form1 f;

        public StillesFenster()
        {
            // The settings are set before Programm.Starte, so the form starts on TCP and skips
            // loading from the controller.
            Programm.Einstellungen(p => { p.TCPAusgewaehlt = true; p.AutoLoadAtStart = false; });
            f = Gui.Run(() =>
            {
                Form1 x = Programm.Starte();
                // Both timers are stopped inside the same Gui.Run as the start, so no tick can run
                // between start and the first test and change the form under its assertions.
                Programm.Feld<System.Windows.Forms.Timer>(x, "timer3_Zykl_Sio").Stop();
                Programm.Feld<System.Windows.Forms.Timer>(x, "timer5WorkerStart").Stop();
                return x;
            });
        }

        public void Dispose()
        {
            // Closing goes through Gui.Run just as the start did.
            Gui.Run(() => Programm.Schliesse(f));
        }
    }

    /// <summary>
    /// A Modbus TCP peer on 127.0.0.1:502 whose answer to each PDU the test gives.
    /// </summary>
    public sealed class Antworter : IDisposable
    {
        /// <summary>
        /// Port 502 is the standard Modbus TCP port; the ReuseAddress option below lets a new
        /// listener bind it right after an earlier one let it go.
        /// </summary>
        readonly TcpListener Listener = new TcpListener(IPAddress.Loopback, 502);
        /// <summary>
        /// Accepted clients are kept only so Dispose can close them, which ends each Bediene loop.
        /// </summary>
        readonly List<TcpClient> Verbindungen = new List<TcpClient>();

        public Antworter(Func<byte[], byte[]> Antwort)
        {
            // The option must be set before Start, because Start binds the socket.
            Listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            Listener.Start();
            Thread t = new Thread(() =>
            {
                try
                {
                    // Accepts until Dispose stops the listener; AcceptTcpClient then throws a
                    // SocketException, which ends this thread quietly.
                    while (true)
                    {
                        TcpClient c = Listener.AcceptTcpClient();
                        lock (Verbindungen) Verbindungen.Add(c);
                        // Each connection gets its own background thread, so a form that
                        // reconnects is served while an older connection still lives, and no
                        // thread keeps the test process alive.
                        new Thread(() => Bediene(c, Antwort)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true };
            t.Start();
        }

        static void Bediene(TcpClient c, Func<byte[], byte[]> Antwort)
        {
            // An IOException or ObjectDisposedException means the connection was closed, by the
            // peer or by Dispose, and just ends this thread.
            try
            {
                NetworkStream s = c.GetStream();
                byte[] Kopf = new byte[6];
                // The loop ends when the peer closes the connection before a whole header arrives.
                while (Regel.LeseGenau(s, Kopf))
                {
                    // Bytes 4 and 5 of the MBAP header hold the big-endian length of what follows,
                    // unit id included, so pdu[0] is the unit id and pdu[1] the function code. For
                    // example, a read of some registers has length 6: unit, function, two address
                    // bytes and two count bytes.
                    byte[] pdu = new byte[(Kopf[4] << 8) | Kopf[5]];
                    if (!Regel.LeseGenau(s, pdu))
                        break;
                    byte[] a = Antwort(pdu);
                    // The reply header copies the transaction and protocol id (bytes 0–3). Byte 4
                    // stays 0 and byte 5 takes the reply length, so this framing only holds for
                    // replies shorter than 256 bytes.
                    byte[] Rahmen = new byte[6 + a.Length];
                    Array.Copy(Kopf, Rahmen, 4);
                    Rahmen[5] = (byte)a.Length;
                    Array.Copy(a, 0, Rahmen, 6, a.Length);
                    s.Write(Rahmen, 0, Rahmen.Length);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            // Stopping the listener ends the accept loop, and closing the kept clients ends their
            // Bediene threads.
            Listener.Stop();
            lock (Verbindungen) Verbindungen.ForEach(c => c.Close());
        }
    }

    /// <summary>
    /// Helpers shared by all test classes: localized texts, culture, parameter building and exact
    /// stream reads.
    /// </summary>
    static class Regel
    {
        public static string Text(Form1 f, string Schluessel)
        {
            // Texts come from the form's own LocRM resource manager, so expected messages follow
            // the form's language instead of being spelled out.
            return f.LocRM.GetString(Schluessel);
        }

        /// <summary>Runs a step with the invariant culture, so values read "12.34".</summary>
        public static void Invariant(Action Schritt)
        {
            // The old culture is restored in finally even when an assertion inside the step
            // throws, so a failed test does not leave the thread on the invariant culture.
            CultureInfo Alt = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try { Schritt(); }
            finally { Thread.CurrentThread.CurrentCulture = Alt; }
        }

        /// <summary>A parameter with one visible data record per value (one per zone, or one).</summary>
        public static cParameterListe Parameter(string Name, int Adresse, ushort Status, byte Ebene, params int[] Werte)
        {
            // ParamAllgemein follows the ST_KONFPAR bit of Status, so passing ST_KONFPAR makes a
            // general parameter. Every record is visible (ST_SICHTB) with limits 0 to 999, and
            // each value is cut to short.
            cParameterListe PL = new cParameterListe { Name = Name, ModbusAdresse = (ushort)Adresse, Status = Status, EbenenNummer = Ebene, ParamAllgemein = (Status & ST_REGLER.ST_KONFPAR) != 0 };
            foreach (int w in Werte)
                PL.ParamSatzDaten.Add(new cParameterDatensatz { Status = ST_REGLER.ST_SICHTB, Wert = (short)w, Min = 0, Max = 999 });
            return PL;
        }

        public static void ScanTexte(cParameterListe PL, params string[] Texte)
        {
            // Every record gets the same texts, text i standing for value i; in DruckText, value 1
            // of Betriebsart therefore prints "Stellen".
            foreach (cParameterDatensatz d in PL.ParamSatzDaten)
                for (int i = 0; i < Texte.Length; i++)
                    d.ScanTexte.Add(new cParameterScanTexte { Wert = (ushort)i, ScanText = Texte[i] });
        }

        public static bool LeseGenau(Stream s, byte[] Puffer)
        {
            // Stream.Read may return fewer bytes than asked, so this loops until the buffer is
            // full. A read of zero (end of stream) gives false and leaves the buffer partly
            // filled.
            for (int n = 0, r; n < Puffer.Length; n += r)
                if ((r = s.Read(Puffer, n, Puffer.Length - n)) <= 0)
                    return false;
            return true;
        }

        public static string Meldungstext(Form1 f)
        {
            // Reads the form's private MeldungsText field, the status text that the waits below
            // compare.
            return Programm.Feld<string>(f, "MeldungsText");
        }
    }

    /// <summary>
    /// Uses only the form's formatting methods, whose output depends on the thread culture, hence
    /// every check runs inside Regel.Invariant.
    /// </summary>
    public class FormatRegelTests : IClassFixture<StillesFenster>
    {
        readonly Form1 f;
        public FormatRegelTests(StillesFenster F) { f = F.f; }

        // Each exponent scales its own way, out and back in.
        [Theory]
        [InlineData(1234, -1, "12340")]
        [InlineData(1234, 0, "1234")]
        [InlineData(1234, 1, "123.4")]
        [InlineData(-1234, 2, "-12.34")]
        [InlineData(1234, 3, "1.234")]
        public void AusgabeUndEingabeJeExponent(int Wert, int Exp, string Text)
        {
            // With the invariant culture the decimal mark is "." Exponent 2 divides by 100, so
            // -1234 shows "-12.34"; exponent -1 multiplies by 10, so 1234 shows "12340". Input
            // reverses the scaling back to the same short.
            Regel.Invariant(() =>
            {
                Assert.Equal(Text, f.FormatierteAusgabe((short)Wert, (short)Exp));
                Assert.Equal((short)Wert, f.FormatierteEingabe(Text, (short)Exp));
            });
        }

        [Fact]
        public void EingabeFehler()
        {
            Regel.Invariant(() =>
            {
                Assert.Throws<FormatException>(() => f.FormatierteEingabe("12a", 1));
                // "4000" with exponent 1 scales to 40000, above short's 32767, so it must raise an
                // overflow and not wrap.
                Assert.Throws<OverflowException>(() => f.FormatierteEingabe("4000", 1));
            });
        }
    }

    public class EingabeRegelTests : IClassFixture<StillesFenster>
    {
        readonly Form1 f;
        public EingabeRegelTests(StillesFenster F) { f = F.f; }

        // Typed input out of range or not a number is refused with its message and the old value
        // comes back; a good value is taken and marks Enter.
        [Theory]
        [InlineData("60.0", "StrWertGroesserMax")]
        [InlineData("-0.1", "StrWertKleinerMin")]
        [InlineData("x1", "StrFormatFehler")]
        [InlineData("3276.7", "StrZahlZuGross")]
        [InlineData("30.0", null)]
        public void EingabeGeprueft(string Eingabe, string Fehler)
        {
            Gui.Run(() => Regel.Invariant(() =>
            {
                // A level 2 parameter, shown under the zone node, holding 200. With exponent 1 and
                // limits 0 to 500 it shows "20.0" and accepts 0.0 to 50.0, so "60.0" (600) is
                // above the maximum and "-0.1" (-1) below the minimum.
                cParameterListe PL = Regel.Parameter("Temperatur", 0x1000, 0, 2, 200);
                PL.ParamSatzDaten[0].Exponent = 1;
                PL.ParamSatzDaten[0].Min = 0;
                PL.ParamSatzDaten[0].Max = 500;
                // A one-zone controller holding only this parameter, so the zone node shows
                // exactly it.
                f.Regler = new cRegler { Zonenzahl = 1 };
                f.Regler.ParameterSatz.Add(PL);
                // Builds the node for zone 1 and shows it, which fills textBoxEinst and
                // numericUpDownEinst from the parameter.
                Programm.Rufe(f, "ZeigeAn", Programm.Rufe(f, "ErzeugeNodeMitTag", "KeyZone", "Zone 1", 1, 2, 2));
                TextBox t = Programm.Feld<TextBox>(f, "textBoxEinst");
                NumericUpDown n = Programm.Feld<NumericUpDown>(f, "numericUpDownEinst");
                Assert.Equal("20.0", t.Text);

                // Cleared so only messages raised by this validation are compared.
                Gui.MeldungenLoeschen();
                t.Text = Eingabe;
                // The Validating handler is called directly with fresh CancelEventArgs, as leaving
                // the box would raise it.
                Programm.Rufe(f, "textBoxEinst_Validating", t, new CancelEventArgs());
                Button Enter = Programm.Feld<Button>(f, "buttonEnter");
                if (Fehler != null)
                {
                    // A refusal shows exactly one message: the reason, a blank line, then the note
                    // that the old value comes back.
                    Assert.Equal(new[] { Regel.Text(f, Fehler) + "\n\n" + Regel.Text(f, "StrParameterAufAltenWert") }, Gui.Meldungen);
                    Assert.Equal("20.0", t.Text);
                    Assert.Equal(200, n.Value);
                    // After a refusal Enter keeps PAN.Blau; an accepted value changes its colour.
                    Assert.Equal(PAN.Blau, Enter.BackColor);
                }
                else
                {
                    Assert.Empty(Gui.Meldungen);
                    Assert.Equal("30.0", t.Text);
                    Assert.Equal(300, n.Value);
                    Assert.NotEqual(PAN.Blau, Enter.BackColor);
                }
            }));
        }
    }

    public class EbenenRegelTests : IClassFixture<StillesFenster>
    {
        readonly Form1 f;
        public EbenenRegelTests(StillesFenster F) { f = F.f; }

        bool Erlaubt(cParameterListe PL, string Knoten, int Zone = 0)
        {
            // Calls the private IstParameterErlaubt, which tells whether a parameter belongs under
            // a tree node for a given zone.
            return (bool)Programm.Rufe(f, "IstParameterErlaubt", PL, Knoten, (short)Zone);
        }

        ushort Ebenen(params cParameterListe[] PL)
        {
            // Replaces the controller with a two-zone one holding just the given parameters, lets
            // CheckEbenenTreeView compute EbenenStatus, and returns those level bits.
            f.Regler = new cRegler { Zonenzahl = 2 };
            f.Regler.ParameterSatz.AddRange(PL);
            Programm.Rufe(f, "CheckEbenenTreeView");
            return f.Regler.EbenenStatus;
        }

        // Each level belongs to exactly one tree node and sets exactly its level bit.
        [Fact]
        public void JedeEbeneHatIhrenKnotenUndIhrBit()
        {
            // Several levels share a node: 1 and 11 are general; 2, 3 and 30 are zone levels. The
            // program and step rows use addresses inside the program blocks; 49930 is 6 past
            // 49924, which is step 1 of program 1.
            var Tabelle = new (byte Ebene, int Adresse, string Knoten, ushort Bit)[]
            {
                (1, 0x100, "KeyAllgemein", EBENE.Allgemein), (11, 0x100, "KeyAllgemein", EBENE.Allgemein),
                (2, 0x100, "KeyZone", EBENE.Zone), (3, 0x100, "KeyZone", EBENE.Zone), (30, 0x100, "KeyZone", EBENE.Zone),
                (12, 0x100, "KeySchnittstelle", EBENE.Schnittstelle), (13, 0x100, "KeyAlarm_1", EBENE.Alarm1),
                (14, 0x100, "KeyAlarm_2", EBENE.Alarm2), (15, 0x100, "KeyStromAlarm", EBENE.StromAlarm),
                (16, 0x100, "KeyMonitoring1", EBENE.Monitoring1), (17, 0x100, "KeyMonitoring2", EBENE.Monitoring2),
                (18, 0x100, "KeyUhr", EBENE.Uhr), (31, 0x100, "KeyRegelparameter", EBENE.Regelparameter),
                (32, 0x100, "KeySoftstart", EBENE.Softstart), (33, 0x100, "KeyAlarmwerte", EBENE.Alarmwerte),
                (34, 0x100, "KeySensor", EBENE.Sensor), (35, 0x100, "KeyProgrammregler", EBENE.Programmregler),
                (37, 49924, "KeyProgrammreglerProgramm1", EBENE.Programm),
                (36, 49930, "KeyProgrammreglerSchritt1", EBENE.ProgrammreglerSchritt),
            };
            ushort Alle = 0;
            foreach (var e in Tabelle)
            {
                cParameterListe PL = Regel.Parameter("p", e.Adresse, 0, e.Ebene, 1, 1);
                // For each level every node in the table is asked, and only that level's own node
                // may allow it.
                foreach (var k in Tabelle)
                    Assert.True(Erlaubt(PL, k.Knoten) == (k.Knoten == e.Knoten), "level " + e.Ebene + " under " + k.Knoten);
                Assert.True(e.Bit == Ebenen(PL), "bit of level " + e.Ebene);
                Alle |= e.Bit;
            }
            // All levels together must set the OR of the single bits and nothing more.
            Assert.Equal(Alle, Ebenen(Tabelle.Select(e => Regel.Parameter("p", e.Adresse, 0, e.Ebene, 1)).ToArray()));

            // a level without a node: no bit, no node
            cParameterListe Fremd = Regel.Parameter("p", 0x100, 0, 99, 1);
            // Level 99 has no row in the table, so it must set no bit and no node may allow it.
            Assert.Equal(0, Ebenen(Fremd));
            Assert.DoesNotContain(Tabelle, k => Erlaubt(Fremd, k.Knoten));
        }

        // Programs count in blocks of 30 addresses from 49924, steps 8 per program, 3 addresses
        // each from 6 into the block.
        [Fact]
        public void ProgrammUndSchrittNummern()
        {
            // 49953 is 29 past 49924 and so still in the first block of 30, which is program 1;
            // 49954 is 30 past, which starts program 2.
            Assert.True(Erlaubt(Regel.Parameter("p", 49953, 0, 37, 1), "KeyProgrammreglerProgramm1"));
            Assert.True(Erlaubt(Regel.Parameter("p", 49954, 0, 37, 1), "KeyProgrammreglerProgramm2"));
            Assert.False(Erlaubt(Regel.Parameter("p", 49954, 0, 37, 1), "KeyProgrammreglerProgramm1"));
            // 49951 is 27 into block 1, and (27 − 6) / 3 = 7 gives step 8. 49963 is 9 into block
            // 2, and (9 − 6) / 3 = 1 gives step 2 of program 2, which counts as step 10 with 8
            // steps per program.
            Assert.True(Erlaubt(Regel.Parameter("p", 49951, 0, 36, 1), "KeyProgrammreglerSchritt8"));
            Assert.True(Erlaubt(Regel.Parameter("p", 49963, 0, 36, 1), "KeyProgrammreglerSchritt10"));
            Assert.False(Erlaubt(Regel.Parameter("p", 49963, 0, 36, 1), "KeyProgrammreglerSchritt2"));
        }

        // Only the zone's visibility bit counts; general parameters always use their record 0.
        [Fact]
        public void Sichtbarkeit()
        {
            cParameterListe Zone = Regel.Parameter("p", 0x2100, 0, 2, 1, 1);
            // Replacing record 1's status with ST_ABHAENG alone makes zone 1 refused, while zone 0
            // stays allowed.
            Zone.ParamSatzDaten[1].Status = ST_REGLER.ST_ABHAENG;
            Assert.True(Erlaubt(Zone, "KeyZone", 0));
            Assert.False(Erlaubt(Zone, "KeyZone", 1));

            // ST_KONFPAR makes it general, so zone 3 is answered from record 0, its only record;
            // clearing record 0's status then hides it for every zone.
            cParameterListe Allg = Regel.Parameter("p", 0x100, ST_REGLER.ST_KONFPAR, 1, 1);
            Assert.True(Erlaubt(Allg, "KeyAllgemein", 3));
            Allg.ParamSatzDaten[0].Status = 0;
            Assert.False(Erlaubt(Allg, "KeyAllgemein", 3));
        }
    }

    public class DruckRegelTests : IClassFixture<StillesFenster>
    {
        readonly Form1 f;
        public DruckRegelTests(StillesFenster F) { f = F.f; }

        // The print text of a known configuration: header, general levels, one column per zone
        // (hidden zones "----", special and scan texts), program and step sections, zone bits.
        [Fact]
        public void DruckText()
        {
            Gui.Run(() => Regel.Invariant(() =>
            {
                // An empty controller comes first: the print text then only states that no
                // parameters are loaded.
                f.Regler = new cRegler();
                Programm.Rufe(f, "ErzeugeDruckBild");
                Assert.Contains(Regel.Text(f, "StrKeineParameterGeladen"), Programm.Feld<string>(f, "stringToPrint"));

                const ushort K = ST_REGLER.ST_KONFPAR;
                // Betriebsart holds value 1 and so prints scan text "Stellen". Pause is a level 11
                // ST_TXTZAHL parameter with value 0 and prints its special text "Aus".
                cParameterListe Betriebsart = Regel.Parameter("Betriebsart", 0x100, K | ST_REGLER.ST_TXTPAR, 1, 1);
                Regel.ScanTexte(Betriebsart, "Regeln", "Stellen");
                cParameterListe Pause = Regel.Parameter("Pause", 0x101, K | ST_REGLER.ST_TXTZAHL, 11, 0);
                Pause.ParamSatzDaten[0].Sondertext = "Aus";
                // Sollwert holds 200, 210 and 220 with exponent 1 and zone 2 hidden, so it prints
                // "20.0", "----" and "22.0".
                cParameterListe Soll = Regel.Parameter("Sollwert", 0x2100, 0, 2, 200, 210, 220);
                Soll.ParamSatzDaten.ForEach(d => d.Exponent = 1);
                Soll.ParamSatzDaten[1].Status = 0;
                cParameterListe Fuehler = Regel.Parameter("Fuehler", 0x1300, ST_REGLER.ST_TXTPAR, 31, 0, 1, 0);
                Regel.ScanTexte(Fuehler, "J", "K");
                // Rampe's 0 values print the special text "Aus", while its 5 prints as a number.
                cParameterListe Rampe = Regel.Parameter("Rampe", 0x1100, ST_REGLER.ST_TXTZAHL, 31, 0, 5, 0);
                Rampe.ParamSatzDaten.ForEach(d => d.Sondertext = "Aus");
                f.Regler = new cRegler
                {
                    ReglerTyp = 2245, Zonenzahl = 3, IdentNummer = "ID1", SoftwareVersion = 2110, SprachVersion = 101,
                    SerienNummer = 22450123, TextGeraeteInfo = "Info", TextExtInfo = "Ext", AnzahlProgramme = 2, AnzahlSchritte = 8,
                };
                // Program parameters: Zonen at 49924 (program 1) with ST_BIT_PARA, Starttemperatur
                // at 49954 (program 2), and Zieltemperatur at 49963 (program 2, step 2 by the rule
                // above).
                f.Regler.ParameterSatz.AddRange(new[] { Betriebsart, Pause, Soll, Fuehler, Rampe,
                    Regel.Parameter("Programmregler", 0xC300, K, 35, 1), Regel.Parameter("Zonen", 49924, K | ST_REGLER.ST_BIT_PARA, 37, 5),
                    Regel.Parameter("Starttemperatur", 49954, K, 37, 20), Regel.Parameter("Zieltemperatur", 49963, K, 36, 100) });
                // Computes the controller's level bits from this set before the print text is
                // built.
                Programm.Rufe(f, "CheckEbenenTreeView");
                Programm.Rufe(f, "ErzeugeDruckBild");
                string s = Programm.Feld<string>(f, "stringToPrint");

                // Header: type 2245 prints as "R2245", version 2110 as "21/10", and language 101
                // as "1-01".
                Assert.Contains(Regel.Text(f, "StrGeraeteID") + ": R2245   ID1   IP-Adresse:127.0.0.1\n"
                    + "Software: Info  Version: 21/10  " + Regel.Text(f, "StrSprache") + ":   1-01\n"
                    + Regel.Text(f, "StrSerienNr") + ": 22450123\n", s);
                // General parameters print on one line with the name padded to 32 characters. Zone
                // parameters print their name alone, then one "zone:value" cell per zone, each
                // value padded to 4 and joined by " | ".
                Assert.Contains("Betriebsart: ".PadRight(32) + "Stellen\n", s);
                Assert.Contains("Pause: ".PadRight(32) + "Aus\n", s);
                Assert.Contains("\nSollwert: \n1:20.0 | 2:---- | 3:22.0\n", s);
                Assert.Contains("\nFuehler: \n1:J    | 2:K    | 3:J   \n", s);
                Assert.Contains("\nRampe: \n1:Aus  | 2:5    | 3:Aus \n", s);
                // The two layouts exclude each other: a general parameter never gets a zone block,
                // and a zone parameter never gets a padded line.
                Assert.DoesNotContain("\nBetriebsart: \n", s);
                Assert.DoesNotContain("Sollwert: ".PadRight(32), s);
                Assert.Contains(("\n" + Regel.Text(f, "StrProgrammregler")).PadRight(60, '-') + "\n" + "Programmregler: ".PadRight(32) + "1\n", s);

                string Programm1 = ("\n" + Regel.Text(f, "StrProgrammreglerProgramm") + " 1").PadRight(70, '-') + "\n";
                string Programm2 = ("\n" + Regel.Text(f, "StrProgrammreglerProgramm") + " 2").PadRight(70, '-') + "\n";
                string Schritt2 = ("\n" + Regel.Text(f, "StrProgrammreglerSchritt") + " 2").PadRight(50, '-') + "\n";
                // Value 5 has bits 0 and 2 set, which prints as zones "1_3".
                Assert.Contains(Programm1 + "Zonen: ".PadRight(32) + "1_3\n", s);
                Assert.Contains(Programm2 + "Starttemperatur: ".PadRight(32) + "20\n", s);
                int p2 = s.IndexOf(Programm2);
                // Step 2's header, followed by Zieltemperatur, must come after program 2's header,
                // and the next line demands that Zieltemperatur is printed only once.
                Assert.True(s.IndexOf(Schritt2 + "Zieltemperatur: 100   ", p2) > p2);
                Assert.Equal(1, s.Split(new[] { "Zieltemperatur" }, StringSplitOptions.None).Length - 1);
            }));
        }
    }

    /// <summary>
    /// Starts its own online form, since the write needs a connected controller.
    /// </summary>
    public class SchreibRegelTests
    {
        // "Write all" runs only online, on an unlocked controller of the same type, and after the
        // user agreed to every difference and to the transfer; otherwise nothing is written.
        [Fact]
        public void SchreibenNachPruefungen()
        {
            // r is the controller the online form connects to; r.Wert reads what it holds at an
            // address, 200 at 0x2100 before any write.
            using (Regler r = new Regler(true))
                Gui.Run(() =>
                {
                    Form1 f = Programm.StarteOnline();
                    Assert.True(Programm.WarteBisFrei(f));
                    cRegler Pc = f.Regler;
                    // Geraet copies type, status byte, device info, compatibility index and
                    // software version from the PC data, so every check passes until a case
                    // changes one of them.
                    cRegler Geraet = new cRegler { ReglerTyp = Pc.ReglerTyp, StatusByte = Pc.StatusByte, TextGeraeteInfo = Pc.TextGeraeteInfo, KompIndex = Pc.KompIndex, SoftwareVersion = Pc.SoftwareVersion };
                    f.ReglerAktAngeschlossen = Geraet;
                    // Only the PC copy changes; the controller keeps 200 until a write goes
                    // through, which is what each case checks.
                    Pc.ParameterSatz.First(p => p.ModbusAdresse == 0x2100).ParamSatzDaten[0].Wert = 321;

                    // Each case breaks one check. The answer is what the user gives to its
                    // message: OK for a notice, No to refuse a question. Zurueck restores the
                    // check before the next case. The last case breaks nothing and only refuses
                    // the final transfer question.
                    var Faelle = new (string Meldung, DialogResult Antwort, Action Aendern, Action Zurueck)[]
                    {
                        ("StrReglerOffline", DialogResult.OK, () => f.ReglerOnline = false, () => f.ReglerOnline = true),
                        ("StrReglerNichtFreigeschaltet", DialogResult.OK, () => Geraet.StatusByte = 0, () => Geraet.StatusByte = 1),
                        ("StrTypUngleich", DialogResult.OK, () => Pc.ReglerTyp++, () => Pc.ReglerTyp--),
                        ("StrAusfuehrungUngleich", DialogResult.No, () => Pc.TextGeraeteInfo = "anders", () => Pc.TextGeraeteInfo = Geraet.TextGeraeteInfo),
                        ("StrReglerNichtKompatibel", DialogResult.No, () => Pc.KompIndex++, () => Pc.KompIndex--),
                        ("StrSoftwareUnterschiedlich", DialogResult.No, () => Pc.SoftwareVersion++, () => Pc.SoftwareVersion--),
                        ("StrPCInhaltWirdUebertragen", DialogResult.No, () => { }, () => { }),
                    };
                    try
                    {
                        foreach (var Fall in Faelle)
                        {
                            Gui.MeldungenLoeschen();
                            Gui.Antwort = Fall.Antwort;
                            Fall.Aendern();
                            Programm.Klick(f, "toolStripButtonReglerSchreiben_Click");
                            Fall.Zurueck();
                            List<string> m = Gui.Meldungen;
                            // Exactly one message is expected, and it must start with the case's
                            // text; further detail may follow.
                            Assert.True(m.Count == 1 && m[0].StartsWith(Regel.Text(f, Fall.Meldung)), Fall.Meldung + ": " + string.Join(" / ", m));
                            // Waits until the form is idle, so a write started by mistake would
                            // have finished before 0x2100 is compared.
                            Assert.True(Programm.WarteBisFrei(f));
                            Assert.Equal(200, r.Wert(0x2100));
                        }

                        Gui.MeldungenLoeschen();
                        // Yes answers every question asked during the click; OK is set afterwards
                        // so the final notice closes.
                        Gui.Antwort = DialogResult.Yes;
                        Programm.Klick(f, "toolStripButtonReglerSchreiben_Click");
                        Gui.Antwort = DialogResult.OK;
                        Assert.True(Gui.Warte(() => Gui.Meldungen.Contains(Regel.Text(f, "StrAlleParameterGeschrieben")), 60000), string.Join(" / ", Gui.Meldungen));
                        Assert.Equal(321, r.Wert(0x2100));
                    }
                    finally
                    {
                        // Reset even on failure, so later message boxes are not answered with Yes
                        // or No.
                        Gui.Antwort = DialogResult.OK;
                    }
                    Programm.Schliesse(f);
                });
        }
    }

    public class KopierRegelTests
    {
        // Copying to all zones goes only to the zones whose parameter 32000 (zone group) equals
        // the source zone's; without that parameter every zone gets the copy.
        [Fact]
        public void AlleZonenNachGruppe()
        {
            using (Regler r = new Regler(true))
                Gui.Run(() =>
                {
                    Form1 f = Programm.StarteOnline();
                    Assert.True(Programm.WarteBisFrei(f));
                    // Reads the setpoints of zones 0–5 from the controller at 0x2100 plus the zone
                    // index.
                    Func<int[]> Sollwerte = () => Enumerable.Range(0, 6).Select(z => (int)r.Wert((ushort)(0x2100 + z))).ToArray();
                    Action<short> KopiereZone1 = Wert =>
                    {
                        f.Regler.ParameterSatz.First(p => p.ModbusAdresse == 0x2100).ParamSatzDaten[0].Wert = Wert;
                        // Cleared so the wait below cannot match the message left by the previous
                        // copy.
                        Programm.SetzeFeld(f, "MeldungsText", "");
                        // Queues the copy from zone index 0, whose PC value was just set, to the
                        // worker.
                        f.SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_ALLE_ZONEN_KOPIEREN, 0));
                        Assert.True(Gui.Warte(() => Regel.Meldungstext(f) == Regel.Text(f, "StrZonenKopiert"), 60000));
                        Assert.True(Programm.WarteBisFrei(f));
                    };
                    // Zone groups as the controller holds them: zones 0–2 in group 1, zones 3–5 in
                    // group 2.
                    Assert.Equal(new[] { 1, 1, 1, 2, 2, 2 }, Enumerable.Range(0, 6).Select(z => (int)r.Wert((ushort)(32000 + z))));

                    KopiereZone1(333);
                    // Only zones 1 and 2 share zone 0's group and take 333. Zone 0 keeps the
                    // controller's 200, so the source zone is not written, and zones 3–5 keep
                    // their own values.
                    Assert.Equal(new[] { 200, 333, 333, 230, 240, 250 }, Sollwerte());

                    // Without the group parameter in the PC set, all five other zones take 344.
                    f.Regler.ParameterSatz.RemoveAll(p => p.ModbusAdresse == 32000);
                    KopiereZone1(344);
                    Assert.Equal(new[] { 200, 344, 344, 344, 344, 344 }, Sollwerte());
                    Programm.Schliesse(f);
                });
        }
    }

    public class KachelRegelTests : IClassFixture<StillesFenster>
    {
        readonly Form1 f;
        public KachelRegelTests(StillesFenster F) { f = F.f; }

        void Kacheln(ushort Typ, bool V2020, ushort Alarm1Konf, ushort Alarm2Konf, ushort[] Alarm1Konfig, ushort[] Alarm2Konfig)
        {
            // Builds a two-zone controller with the given alarm configuration, two fresh zones,
            // marks it online, and opens the process view, which puts one EinFenster tile per zone
            // in panelMitte.
            f.Regler = new cRegler { ReglerTyp = Typ, Zonenzahl = 2, R4000_New_V2020 = V2020, Alarm1Konf = Alarm1Konf, Alarm2Konf = Alarm2Konf };
            f.Regler.Alarm1Konfig.AddRange(Alarm1Konfig);
            f.Regler.Alarm2Konfig.AddRange(Alarm2Konfig);
            f.Zonenliste.Clear();
            f.Zonenliste.AddRange(new[] { new cZone(), new cZone() });
            f.ReglerOnline = true;
            Programm.Rufe(f, "ProzessvisualisierungToolStripMenuItem_Click", f, EventArgs.Empty);
        }

        string[] Alarme(int Zone, int Status)
        {
            // Sets one zone's alarm status, lets setzeZone redraw its tile, and returns the texts
            // in that tile's alarm list.
            f.Zonenliste[Zone].Status_Alarm = (short)Status;
            Programm.Rufe(f, "setzeZone", Zone);
            EinFenster k = (EinFenster)Programm.Feld<Panel>(f, "panelMitte").Controls[Zone];
            return k.listBoxAlarme.Items.Cast<string>().ToArray();
        }

        // R4000 types split each limit alarm into low/over by its under-temperature bit; others
        // name it by the alarm configuration, per zone on R4000_New_V2020 and one for all else.
        [Fact]
        public void AlarmtexteDerKachel()
        {
            Gui.Run(() =>
            {
                Gui.MeldungenLoeschen();
                string G1 = Regel.Text(f, "StrGrenzwert1") + ": ", G2 = Regel.Text(f, "StrGrenzwert2") + ": ";
                string Low = Regel.Text(f, "StrTempLow"), Over = Regel.Text(f, "StrTempOver");

                // With type 4010 the text comes from the limit number and the under-temperature
                // bit. ZONE_AUS outranks an active alarm and shows only "Off".
                Kacheln(4010, false, 0, 0, new ushort[] { 0, 0 }, new ushort[] { 0, 0 });
                Assert.Equal(new[] { "Status OK" }, Alarme(0, 0));
                Assert.Equal(new[] { G1 + Low }, Alarme(0, STATUSW.ALARM_1_AKTIV | STATUSW.AL1_UNTERTEMPERATUR));
                Assert.Equal(new[] { G1 + Over }, Alarme(0, STATUSW.ALARM_1_AKTIV));
                Assert.Equal(new[] { G2 + Low }, Alarme(0, STATUSW.ALARM_2_AKTIV | STATUSW.AL2_UNTERTEMPERATUR));
                Assert.Equal(new[] { G2 + Over }, Alarme(0, STATUSW.ALARM_2_AKTIV));
                Assert.Equal(new[] { "Off" }, Alarme(0, STATUSW.ZONE_AUS | STATUSW.ALARM_1_AKTIV));

                // With V2020 each zone reads its own entry of Alarm1Konfig and Alarm2Konfig, so
                // zones 0 and 1 show different alarm 1 texts.
                Kacheln(4120, true, 6, 6, new ushort[] { 4, 1 }, new ushort[] { 8, 9 });
                Assert.Equal(new[] { "Alarm 1: Temp Low" }, Alarme(0, STATUSW.ALARM_1_AKTIV | STATUSW.AL1_UNTERTEMPERATUR));
                Assert.Equal(new[] { "Alarm 1: Temp High" }, Alarme(1, STATUSW.ALARM_1_AKTIV));
                Assert.Equal(new[] { "Alarm 2: Current Low" }, Alarme(1, STATUSW.ALARM_2_AKTIV));

                // Without V2020, Alarm1Konf (6) and Alarm2Konf (3) name the alarms of every zone,
                // even though the per-zone lists are unchanged.
                Kacheln(4120, false, 6, 3, new ushort[] { 4, 1 }, new ushort[] { 8, 9 });
                Assert.Equal(new[] { "Alarm 1: Temp Out" }, Alarme(0, STATUSW.ALARM_1_AKTIV));
                Assert.Equal(new[] { "Alarm 2: Temp OK" }, Alarme(1, STATUSW.ALARM_2_AKTIV));
                // No message box may open while the tiles are built.
                Assert.Empty(Gui.Meldungen);
            });
        }
    }

    public class FreischaltRegelTests : IClassFixture<StillesFenster>
    {
        readonly Form1 f;
        public FreischaltRegelTests(StillesFenster F) { f = F.f; }

        // A code of the wrong length, with characters that are not hex digits, or with a wrong
        // check byte is refused before anything is sent.
        [Fact]
        public void CodeFormatUndPruefung()
        {
            cTCPModbus t = new cTCPModbus();
            byte[] b = new byte[8];
            Func<string, string> Fehler = Code =>
            {
                // ErstelleByteArray throws with the refusal text; the lambda returns that text, or
                // null when the code is accepted.
                try { t.ErstelleByteArray(ref b, Code); return null; }
                catch (Exception x) { return x.Message; }
            };
            // 15 hex digits give the length error, and 16 characters with an X give the character
            // error. The same code split into spaced pairs passes both checks and fails only on
            // the check byte.
            Assert.Equal(t.LocRM.GetString("StrFalscheLaenge"), Fehler("0123456789ABCDE"));
            Assert.Equal(t.LocRM.GetString("StrUngueltigeZeichen") + "\n" + t.LocRM.GetString("StrErlaubt09Af"), Fehler("0123456789ABCDEX"));
            Assert.Equal(t.LocRM.GetString("StrFehlerImFreischaltcode"), Fehler("01 23 45 67 89 AB CD EF"));
        }

        // The controller refuses (result bit 0 of function 105, service 1): the program neither
        // reloads nor reports the controller unlocked.
        [Fact]
        public void AblehnungDesReglers()
        {
            short Ergebnis;
            using (new Regler())
            {
                cTCPModbus t = new cTCPModbus { IP_Adresse = "127.0.0.1" };
                t.Connect_TCP();
                // Sends the unlock code with function 105 straight through cTCPModbus; bytes 4 and
                // 5 of the reply form the result word.
                byte[] d = t.WriteReadBufferLong(new TCP_ModbusSendeParameter { ID = 108, Anzahl_TCP_MB_Bytes = 14, Geräteadresse = 1, Funktionscode = MyConst.MB_COMMAND_105_WRITE_SERVICE, StartAdresse = MyConst.SERVICE_FKT_FREIGABECODE, Anzahl_MB_ZusatzBytes = 8 });
                t.cTCPModbus_Closing();
                Ergebnis = new MyLib().TwoByteToInt(d[4], d[5]);
            }
            Assert.Equal(1, Ergebnis & 1);
            Gui.Run(() =>
            {
                // The queue is emptied first, so anything found in it afterwards comes from the
                // handler.
                f.SioQueue.Clear();
                Gui.MeldungenLoeschen();
                // Hands the refusal to the worker-completed handler as a BW_LIZENZ_SCHREIBEN
                // result, as if the worker had run it.
                Programm.Rufe(f, "backgroundWorker1_RunWorkerCompleted", f, new RunWorkerCompletedEventArgs(new BW_Object(BW_AKTION.BW_LIZENZ_SCHREIBEN, Ergebnis), null, false));
                // DoEvents runs anything the handler posted to the message loop before the queue
                // and the messages are checked.
                Application.DoEvents();
                Assert.Empty(f.SioQueue);
                Assert.Empty(Gui.Meldungen);
            });
        }
    }

    public class LadeRegelTests
    {
        // One zone of an all-equal parameter loads while only its zone 0 is stored: value and
        // status from the controller, exponent and limits from zone 0.
        [Fact]
        public void EineZoneEinesGleichenParameters()
        {
            // An all-equal (ST_ALLEGLEICH) parameter holding only zone 0's record: value 120,
            // limits 0 to 999.
            cParameterListe PL = Regel.Parameter("Nachstellzeit", 0x1010, ST_REGLER.ST_ALLEGLEICH, 31, 120);
            using (Regler r = new Regler())
            {
                // 0x1010 plus 3 is zone 3's address, where the controller holds 77.
                r.Setze(0x1013, 77);
                cTCPModbus t = new cTCPModbus { IP_Adresse = "127.0.0.1" };
                t.Connect_TCP();
                cRegler Re = new cRegler { Adresse = 1, Zonenzahl = 6 };
                Re.ParameterSatz.Add(PL);
                // Loads only zone 3. The connection is closed in finally, even when loading
                // throws, before the controller is disposed.
                try { t.LadeDatensatz(Re, ST_REGLER.ST_EGAL, 3); }
                finally { t.cTCPModbus_Closing(); }
            }
            // The loaded record is appended after record 0, so Last is zone 3: its 77 came from
            // the controller and its Max of 999 from zone 0.
            cParameterDatensatz Zone3 = PL.ParamSatzDaten.Last();
            Assert.Equal(77, Zone3.Wert);
            Assert.Equal(999, Zone3.Max);
        }
    }

    public class VerbindungsRegelTests
    {
        // A controller whose Modbus TCP is disabled answers with exception code 5: the read says
        // so, the licence dialog stays closed and the view stays asynchronous.
        [Fact]
        public void ModbusTcpGesperrt()
        {
            // Only a function 3 read whose address bytes are 0xAA and 0x55 gets a normal reply:
            // byte count 2, then 0x55 and 0xAA. Every other request gets an exception reply, the
            // function code with bit 7 set followed by code 5.
            using (new Antworter(pdu => (pdu[1] == MyConst.MB_COMMAND_003_READ_PARAM && pdu[2] == 0xAA && pdu[3] == 0x55)
                ? new byte[] { pdu[0], MyConst.MB_COMMAND_003_READ_PARAM, 2, 0x55, 0xAA } : new byte[] { pdu[0], (byte)(pdu[1] | 0x80), 5 }))
                Gui.Run(() =>
                {
                    // Unlike the fixture's form, this form reads at start and so runs into the
                    // exception replies.
                    Programm.Einstellungen(p => { p.TCPAusgewaehlt = true; p.AutoLoadAtStart = true; });
                    Gui.MeldungenLoeschen();
                    Form1 f = Programm.Starte();
                    bool Dialog = false;
                    // Registers a handler that records when an EingabeDialog opens and cancels it.
                    Gui.Dialog("EingabeDialog", d => { Dialog = true; d.DialogResult = DialogResult.Cancel; }, true);
                    string Gesperrt = Regel.Text(f, "StrErrorModbusTCPDisabled");
                    // Waits for whichever comes first, the dialog or the disabled-TCP message, so
                    // a wrongly opened dialog ends the wait early and fails below.
                    Assert.True(Gui.Warte(() => Dialog || Gui.Meldungen.Contains(Gesperrt), 60000), string.Join(" / ", Gui.Meldungen));
                    Gui.DialogeLoeschen();
                    Assert.False(Dialog);
                    Assert.True(Programm.WarteBisFrei(f));
                    Assert.False(f.TCP_MB.LizenzierungAnzeigen);
                    Assert.True(f.ReglerOnline);
                    Assert.False(Programm.Synchron(f));
                    Programm.Schliesse(f);
                });
        }

        // An RTU reply with a wrong CRC is refused; the same reply with its CRC is taken.
        [Fact]
        public void SerielleAntwortMitFalschemCrc()
        {
            // A fresh temporary folder per run holds the two socat links, so runs do not collide
            // and the finally block can delete it.
            string Ordner = Path.Combine(Path.GetTempPath(), "quavefen-rtu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ordner);
            // socat joins two pseudo-terminals: the SerialPort opens COM1 and the simulator thread
            // uses SIM, and bytes written to one arrive at the other.
            Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Ordner + "/COM1 pty,raw,echo=0,link=" + Ordner + "/SIM") { UseShellExecute = false });
            try
            {
                // Waits up to 50 × 100 ms = 5 s for socat to create both links.
                for (int i = 0; i < 50 && !(File.Exists(Ordner + "/COM1") && File.Exists(Ordner + "/SIM")); i++)
                    Thread.Sleep(100);
                Sim::Simulator.ReglerSimulator Sim = new Sim::Simulator.ReglerSimulator(true);
                bool Verfaelschen = true;
                // Separate read and write streams on SIM with a buffer size of 1, so replies are
                // not held back in a FileStream buffer.
                using (FileStream Ein = new FileStream(Ordner + "/SIM", FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
                using (FileStream Aus = new FileStream(Ordner + "/SIM", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
                using (SerialPort sp = new SerialPort(Ordner + "/COM1", 19200, Parity.None, 8, StopBits.One))
                {
                    new Thread(() =>
                    {
                        // An RTU read request is 8 bytes: address, function, two address bytes,
                        // two count bytes and the CRC; Take(6) drops the CRC before the simulator
                        // answers.
                        byte[] Anfrage = new byte[8];
                        // An IOException when the streams close ends this thread.
                        try
                        {
                            while (Regel.LeseGenau(Ein, Anfrage))
                            {
                                byte[] a = Sim.Antwort(Anfrage.Take(6).ToArray());
                                // The CRC is appended low byte first. XOR with 0x00FF flips the
                                // low byte, so the reply fails the CRC check while its data stay
                                // the same.
                                ushort Crc = Sim::Simulator.ReglerSimulator.Crc16(a, a.Length);
                                if (Verfaelschen)
                                    Crc ^= 0x00FF;
                                Aus.Write(a.Concat(new[] { (byte)Crc, (byte)(Crc >> 8) }).ToArray(), 0, a.Length + 2);
                                Aus.Flush();
                            }
                        }
                        catch (IOException) { }
                    }) { IsBackground = true }.Start();

                    cSioModbus Sio = new cSioModbus();
                    // The same call must first fail with a CRC error, then succeed with type 2245
                    // once replies carry their true CRC.
                    Exception x = Assert.ThrowsAny<Exception>(() => Sio.LadeReglerKonfiguration(sp, new cRegler { Adresse = 1 }));
                    Assert.Contains("CRC error", x.Message);
                    Verfaelschen = false;
                    Assert.Equal(2245, Sio.LadeReglerKonfiguration(sp, new cRegler { Adresse = 1 }).ReglerTyp);
                }
            }
            finally
            {
                // socat is killed and awaited before the folder is deleted, so its links are gone
                // first.
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(Ordner, true);
            }
        }
    }

    public class AbbruchRegelTests
    {
        // Cancel stops the running read (UserCancelExeption) and leaves the view asynchronous; the
        // next read runs to its end.
        [Fact]
        public void AbbruchNurFuerDenLaufendenAuftrag()
        {
            // One simulator answers every PDU that the Antworter receives over TCP.
            Sim::Simulator.ReglerSimulator Sim = new Sim::Simulator.ReglerSimulator(true);
            bool Langsam = false;
            // While Langsam is set each reply waits 5 ms more, so a full read lasts long enough to
            // be cancelled midway.
            using (new Antworter(pdu => { if (Langsam) Thread.Sleep(5); return Sim.Antwort(pdu); }))
                Gui.Run(() =>
                {
                    Form1 f = Programm.StarteOnline();
                    Assert.True(Programm.WarteBisFrei(f));
                    Gui.MeldungenLoeschen();
                    Langsam = true;
                    Programm.Klick(f, "ToolStripButtonReglerLesen_Click");
                    // Cancel is clicked only once the status shows StrParaDatenLesen, so it hits a
                    // read that is still running.
                    Assert.True(Gui.Warte(() => Regel.Meldungstext(f) == Regel.Text(f, "StrParaDatenLesen"), 60000));
                    Programm.Klick(f, "toolStripButtonAbbruch_Click");
                    // The expected text is taken from a new UserCancelExeption, so it matches
                    // whatever message that type carries.
                    string Abgebrochen = new UserCancelExeption().Message;
                    Assert.True(Gui.Warte(() => Gui.Meldungen.Contains(Abgebrochen), 30000), string.Join(" / ", Gui.Meldungen));
                    Assert.True(Programm.WarteBisFrei(f));
                    Assert.False(Programm.Synchron(f));
                    // The Cancel flag must be cleared again, or the next read would stop as well.
                    Assert.False(f.SioMB.Cancel);

                    Langsam = false;
                    Gui.MeldungenLoeschen();
                    Programm.Klick(f, "ToolStripButtonReglerLesen_Click");
                    // The second read, now at full speed, must reach a synchronous view and raise
                    // no message.
                    Assert.True(Gui.Warte(() => Programm.Synchron(f), 60000), string.Join(" / ", Gui.Meldungen));
                    Assert.Empty(Gui.Meldungen);
                    Programm.Schliesse(f);
                });
        }
    }
}
