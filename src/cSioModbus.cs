/*
 * Keeps all request logic of the TCP class and replaces only the byte transport. Each public
 * wrapper first stores its SerialPort in the shared SerPort field, and the overridden
 * SchreibeLeseFrame then uses that field, so a port must be set through a wrapper before anything
 * is sent. Because one field serves every call, two calls on the same instance with different
 * ports must not run at the same time. The port is opened on first use and is never closed here.
 * Every exchange is strict request then reply: leftover input is discarded, one frame is written,
 * and the reply is read in pieces until it reaches the length its function defines.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using LibraryQuaveFen;

namespace QuaveFen
{
    /// <summary>
    /// The RS485 path: a cTCPModbus whose byte exchange is Modbus RTU on the SerialPort that Form1
    /// passes. Each (SerialPort, ...) method stores the port and runs the inherited method, so the
    /// frames are built and the replies read exactly as on the TCP path. Only SchreibeLeseFrame and
    /// LeseHeartbeatRegister differ: the frame loses its 6-byte MBAP header and gets the CRC (low,
    /// high) instead, and the reply is read to the length its function implies, CRC-checked and
    /// returned without the CRC ([0] Geräteadresse, [1] Funktion, [2] Bytezähler oder Fehlercode,
    /// Daten ab [3]).
    /// </summary>
    public class cSioModbus : cTCPModbus
    {
        // Wartezeit auf die Antwort in ms, dazu kommt die Zeitoption des Aufrufers
        private const int AntwortZeit = 1000;
        /// <summary>
        /// Null until a wrapper sets it. It is replaced on every wrapper call.
        /// </summary>
        private SerialPort SerPort;

        /*
        ==========================================================================
        || Name: OeffneSchnittstelle                                           ||
        || Beschreibung: Öffnet die Schnittstelle beim ersten Gebrauch. Geht das ||
        ||               nicht, wird das zyklische Lesen beendet (timer3_stop)   ||
        ||               und NoComExeption geworfen                              ||
        ==========================================================================
        */
        private void OeffneSchnittstelle()
        {
            // An open port is reused; SerialPort.Open on a port that is already open would throw
            // InvalidOperationException.
            if (SerPort.IsOpen)
                return;

            try
            {
                SerPort.Open();
            }
            catch (Exception x)
            {
                // Only the message of the original exception is carried into the NoComExeption
                // text, after the port name and a line break; the exception itself is not
                // attached.
                timer3_stop = true;
                throw new NoComExeption(LocRM.GetString("StrSchnittstelleNichtGeoeffnet") + SerPort.PortName + "\n" + x.Message);
            }
        }

        /*
        ==========================================================================
        || Name: LeseBytes                                                     ||
        || Parameter: Puffer Empfangspuffer                                      ||
        ||            Start Startindex im Puffer                                 ||
        ||            Anzahl Anzahl der zu lesenden Bytes                        ||
        || Beschreibung: Liest genau Anzahl Bytes; TimeoutException nach         ||
        ||               ReadTimeout ohne Daten                                  ||
        ==========================================================================
        */
        private void LeseBytes(byte[] Puffer, int Start, int Anzahl)
        {
            // SerialPort.Read may return fewer bytes than requested, so the loop calls it again
            // until all Anzahl bytes have arrived. Each Read either returns at least one byte or
            // throws TimeoutException after ReadTimeout, so the loop cannot spin without progress.
            // Example: 7 bytes that arrive as 3 and then 4 take two Read calls, with Start moving
            // 0 → 3 → 7.
            while (Anzahl > 0)
            {
                int n = SerPort.Read(Puffer, Start, Anzahl);
                Start += n;
                Anzahl -= n;
            }
        }

        /*
        ==========================================================================
        || Name: SchreibeLeseFrame                                             ||
        || Parameter: Message Modbus-TCP-Frame (MBAP-Header und Modbusframe)     ||
        ||            ID Transaktions-ID (bei RTU ohne Bedeutung)                ||
        ||            Zeitoption zusätzliche Wartezeit in ms                     ||
        || Rückgibt: Antwort ohne CRC                                            ||
        || Beschreibung: Sendet den Frame als Modbus RTU und liest die Antwort   ||
        ==========================================================================
        */
        protected override byte[] SchreibeLeseFrame(byte[] Message, ushort ID, int Zeitoption)
        {
            byte[] CRC = new byte[2];

            OeffneSchnittstelle();

            // RTU-Frame: Modbusframe ohne die 6 Bytes MBAP-Header, dahinter CRC Low, CRC High.
            // Normal 8 Bytes, mit 8 Zusatzbytes (Funktion 105) 16 Bytes.
            byte[] Frame = new byte[Message.Length - 6 + 2];
            // Example: a 12-byte TCP request, made of 6 header bytes and 6 PDU bytes, copies 6
            // bytes into an 8-byte frame.
            Array.Copy(Message, 6, Frame, 0, Message.Length - 6);
            // As in the check of the reply, the full length including the two CRC places is
            // passed. Those places are still zero here and are filled only afterwards, CRC[0]
            // first.
            GetCRC(Frame, 0, Frame.Length, ref CRC);
            Frame[Frame.Length - 2] = CRC[0];
            Frame[Frame.Length - 1] = CRC[1];

            // Reste einer früheren Antwort verwerfen
            SerPort.DiscardInBuffer();
            // The timeout applies to each Read call, not to the whole reply, so a reply that
            // arrives slowly but steadily can take longer in total. Example: Zeitoption 500 allows
            // 1500 ms per read.
            SerPort.ReadTimeout = AntwortZeit + Zeitoption;
            SerPort.Write(Frame, 0, Frame.Length);

            // Die Länge der Antwort ergibt sich aus der Funktion:
            // Fehler (Funktion | 0x80): Adresse, Funktion, Fehlercode, CRC = 5 Bytes
            // 3, 100 bis 103: Adresse, Funktion, Bytezähler n, n Bytes, CRC = n + 5 Bytes
            // 6: Echo der 8 Bytes, 105: Adresse, 105, Adresse Hi/Lo, Ergebnis Hi/Lo, CRC = 8 Bytes
            byte[] Antwort = new byte[3 + 255 + 2];
            int Gelesen = 2;
            int Laenge;
            // Address and function are read first because together they decide how many more bytes
            // to wait for.
            LeseBytes(Antwort, 0, 2);
            // Example: an error answer to function 3 carries 0x83 in [1], so 5 bytes are read in
            // total.
            if ((Antwort[1] & 0x80) != 0)
                Laenge = 5;
            else if (Antwort[1] == MyConst.MB_COMMAND_006_WRITE_PARAM || Antwort[1] == MyConst.MB_COMMAND_105_WRITE_SERVICE)
                Laenge = 8;
            else if (Antwort[1] == MyConst.MB_COMMAND_003_READ_PARAM
                || Antwort[1] == MyConst.MB_COMMAND_100_READ_CONFIG
                || Antwort[1] == MyConst.MB_COMMAND_101_READ_PLISTE
                || Antwort[1] == MyConst.MB_COMMAND_102_READ_PARAM
                || Antwort[1] == MyConst.MB_COMMAND_103_READ_TEXT)
            {
                // The byte count comes as a separate read. Example: a count of 4 gives Laenge 9,
                // made of address, function, count, 4 data bytes and 2 CRC bytes.
                LeseBytes(Antwort, 2, 1);
                Gelesen = 3;
                Laenge = Antwort[2] + 5;
            }
            else
                throw new Exception("Modbus RTU: unknown function " + Antwort[1].ToString() + " in the reply");

            // The rest of the reply is read here: 3 bytes for an error reply, 6 for functions 6
            // and 105, and count + 2 for the reading functions.
            LeseBytes(Antwort, Gelesen, Laenge - Gelesen);

            // CRC über die Antwort ohne ihre letzten zwei Bytes
            GetCRC(Antwort, 0, Laenge, ref CRC);
            // CRC[0] is compared with the second-to-last byte and CRC[1] with the last, the same
            // low-then-high order used when sending.
            if (CRC[0] != Antwort[Laenge - 2] || CRC[1] != Antwort[Laenge - 1])
                throw new Exception("Modbus RTU: CRC error in the reply");

            // Example: a 9-byte reply gives 7 bytes, with the data in [3] to [6].
            byte[] d = new byte[Laenge - 2];
            Array.Copy(Antwort, 0, d, 0, Laenge - 2);
            return (d);
        }

        /*
        ==========================================================================
        || Name: LeseHeartbeatRegister                                         ||
        || Parameter: Funktion, Adresse, Register, Anzahl der Heartbeat-Anfrage  ||
        || Rückgibt: d Datenbytes der Antwort (ab [3], Bytezähler lang)          ||
        || Beschreibung: Heartbeat über die serielle Schnittstelle               ||
        ==========================================================================
        */
        protected override void LeseHeartbeatRegister(ushort Funktion, byte Adresse, ushort Register, ushort Anzahl, ref byte[] d)
        {
            // The request is built with the inherited BuildMessage and sent with Zeitoption 0, so
            // only the 1000 ms base wait applies.
            byte[] Antwort = SchreibeLeseFrame(BuildMessage(0, Adresse, (byte)Funktion, Register, (short)Anzahl), 0, 0);

            // Bei einer Fehlerantwort bleibt d unverändert
            if ((Antwort[1] & 0x80) != 0)
                return;

            // d is replaced by a new array of exactly byte-count length rather than filled in
            // place, so the caller's earlier array is left untouched.
            d = new byte[Antwort[2]];
            Array.Copy(Antwort, 3, d, 0, Antwort[2]);
        }

        //------------------------------------
        //    Aufrufe mit der Schnittstelle
        //------------------------------------

        public bool PruefeKommunikation(SerialPort sp, cRegler Re, Int16 RemoteZeit)
        {
            // Every wrapper follows this pattern: store the port, then call the base method, which
            // sends through the overridden SchreibeLeseFrame that reads SerPort.
            SerPort = sp;
            return base.PruefeKommunikation(Re, RemoteZeit);
        }

        public cRegler LadeReglerKonfiguration(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            return base.LadeReglerKonfiguration(Re);
        }

        public cRegler InitialisiereParameterListe(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            return base.InitialisiereParameterListe(Re);
        }

        public cRegler LadeDatensatz(SerialPort sp, cRegler Re, UInt16 StatusAbhaengig, Int16 ZoneX = -1, UInt16 ParaStatus = 0)
        {
            SerPort = sp;
            return base.LadeDatensatz(Re, StatusAbhaengig, ZoneX, ParaStatus);
        }

        public cRegler ScanTexteLesen(SerialPort sp, cRegler Re, UInt16 StatusAbhaengig, Int16 ZoneX = -1, UInt16 ParaStatus = 0)
        {
            SerPort = sp;
            return base.ScanTexteLesen(Re, StatusAbhaengig, ZoneX, ParaStatus);
        }

        public void LadeProzessabbild(SerialPort sp, ref List<cZone> ZoneList, cRegler Re)
        {
            SerPort = sp;
            base.LadeProzessabbild(ref ZoneList, Re);
        }

        public void LadeProzessSollwerte(SerialPort sp, ref List<cZone> ZoneList, cRegler Re)
        {
            SerPort = sp;
            base.LadeProzessSollwerte(ref ZoneList, Re);
        }

        public void LadeProzessExponenten(SerialPort sp, ref List<cZone> ZoneList, cRegler Re)
        {
            SerPort = sp;
            base.LadeProzessExponenten(ref ZoneList, Re);
        }

        public void LadeParaSollwert2Aktiv(SerialPort sp, cRegler Re, ref Boolean Sollwert2Aktiv)
        {
            SerPort = sp;
            base.LadeParaSollwert2Aktiv(Re, ref Sollwert2Aktiv);
        }

        public cRegler LeseAlarmKonfig(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            return base.LeseAlarmKonfig(Re);
        }

        public cRegler LeseAlarmKonfig1New(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            return base.LeseAlarmKonfig1New(Re);
        }

        public cRegler LeseAlarmKonfig2New(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            return base.LeseAlarmKonfig2New(Re);
        }

        public void KopiereZone(SerialPort sp, cRegler Re, Int16 QuellZone, Int16 ZielZone)
        {
            SerPort = sp;
            base.KopiereZone(Re, QuellZone, ZielZone);
        }

        public string PruefeReglerID(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            return base.PruefeReglerID(Re);
        }

        public void UebertrageWert(Int16 wert, UInt16 ParaIndex, SerialPort sp, cRegler Re, ref Int16 AlterWert)
        {
            // Unlike most wrappers, this one takes the port third, after the value and the
            // parameter index; SchreibeWert below does the same.
            SerPort = sp;
            base.UebertrageWert(wert, ParaIndex, Re, ref AlterWert);
        }

        public void SchreibeWert(Int16 wert, UInt16 ParaIndex, SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            base.SchreibeWert(wert, ParaIndex, Re);
        }

        public void ParameterSchreiben(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            base.ParameterSchreiben(Re);
        }

        public void LizenzSchreiben(SerialPort sp, string Lizenz, cRegler Re, ref Int16 ZurückWert)
        {
            SerPort = sp;
            base.LizenzSchreiben(Lizenz, Re, ref ZurückWert);
        }

        public Boolean WerkseinstellungSetzen(SerialPort sp, cRegler Re)
        {
            SerPort = sp;
            return base.WerkseinstellungSetzen(Re);
        }
    }
}
