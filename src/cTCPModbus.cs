/*
 * Reads and writes the configuration, parameters and live zone values of a multi-zone controller
 * over Modbus TCP, and decodes each reply into cRegler, cParameterListe and cZone objects.
 * Connect_TCP must run first to create the master on IP_Adresse. After that, every request passes
 * through WriteReadBuffer or WriteReadBufferLong, which check the shared Cancel flag, build the
 * frame and hand it to the virtual SchreibeLeseFrame. Replies arrive without the MBAP header, so
 * d[1] is the function code and d[2] the byte count or exception code. InitialisiereParameterListe
 * fills Re.ParameterSatz, LadeDatensatz fills per-zone values, and the text, write and copy
 * methods depend on both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using LibraryQuaveFen;
using System.Resources;

namespace QuaveFen
{
    /// <summary>
    /// SchreibeLeseFrame and LeseHeartbeatRegister are the only virtual transport points. Every
    /// other method builds its frames and parses its replies the same way whichever subclass
    /// carries them.
    /// </summary>
    public class cTCPModbus
    {
        /// <summary>
        /// Most splitting of 16-bit values into frame bytes, and most joining of reply bytes back
        /// into numbers, goes through this helper.
        /// </summary>
        private MyLib LibFu;
        /// <summary>
        /// Holds the index of the next parameter-list entry that InitialisiereParameterListe
        /// requests. It is reset to 0 at the start of that method and of ScanTexteLesen.
        /// </summary>
        private ushort IndexZaehler;
        public Boolean timer3_stop;
        /// <summary>
        /// Checked at the top of WriteReadBuffer, WriteReadBufferLong, UebertrageWert and
        /// SchreibeWert. Once it is true, the next request throws UserCancelExeption before
        /// anything is sent. Nothing in this class sets it back to false, so the caller has to
        /// clear it before starting new transfers.
        /// </summary>
        public Boolean Cancel;
        public ResourceManager LocRM;
        /// <summary>
        /// Created by Connect_TCP and released by cTCPModbus_Closing. While it is null,
        /// SchreibeLeseFrame cannot send, LeseHeartbeatRegister does nothing and Is_TCP_Connected
        /// reports false.
        /// </summary>
        private ModbusTCP.Master MBmaster;
        //===============| Variablen |===================
        public string IP_Adresse;
        /// <summary>
        /// Rewritten after every reply in WriteReadBuffer. It becomes false when the controller
        /// answered with exception code 5 and true for any other reply, and it starts out true.
        /// </summary>
        public bool LizenzierungAnzeigen;

        //Construktor der Klasse
        public cTCPModbus()
        {
            LibFu = new MyLib();
            timer3_stop = false;
            Cancel = false;
            LizenzierungAnzeigen = true;
            // Localized texts come from the "QuaveFen.WinFormStrings" resources in the assembly
            // that holds Form1. Every key passed to GetString must exist there, or the call
            // returns null.
            LocRM = new ResourceManager("QuaveFen.WinFormStrings", typeof(Form1).Assembly);
        }

        //Destructor der Klasse
        public void cTCPModbus_Closing()
        {
            // Disposing the master and then setting it to null makes a second call do nothing and
            // makes Is_TCP_Connected return false. Any TCP request after this needs a new
            // Connect_TCP.
            if (MBmaster != null)
            {
                MBmaster.Dispose();
                MBmaster = null;
            }
        }

        /*
        ==========================================================================
        || Name: Connect_TCP                                                   ||
        || Beschreibung: Anlegen des Modbus-TCP-Masters auf IP_Adresse:502      ||
        ==========================================================================
        */
        public void Connect_TCP()
        {
            // Port 502 is the standard Modbus TCP port, and IP_Adresse must be set before this
            // call. If creating the master throws a SystemException, the exception is swallowed
            // and the field keeps its previous value, which is null on the first attempt. The
            // failure then shows up only later, through Is_TCP_Connected or a failing request.
            try
            {
                Console.WriteLine("Versuch Connect_TCP");
                MBmaster = new ModbusTCP.Master(IP_Adresse, 502);
                // Each successful call creates a fresh master and attaches the exception handler
                // to that new instance.
                MBmaster.OnException += MBmaster_OnException;
            }
            catch (SystemException)
            {
            }
        }

        /*
        ==========================================================================
        || Name: MBmaster_OnException                                          ||
        || Parameter:       	                                                  ||
        || Beschreibung: Internal Callback of ModbusTCP for Exception Handling   ||
        ==========================================================================
        */
        private void MBmaster_OnException(ushort id, byte unit, byte function, byte exception)
        {
            // Turns the exception code reported by the master into text. Codes 1 to 5 and 10 are
            // standard Modbus exception codes, while 253 to 255 are labelled as not connected,
            // connection lost and slave timeout. Any other code leaves only the prefix.
            String errorText = "Modbus says error: ";

            switch (exception)
            {
                case 1:
                    errorText += "Illegal function!";
                    break;
                case 2:
                    errorText += "Illegal data adress!";
                    break;
                case 3:
                    errorText += "Illegal data value!";
                    break;
                case 4:
                    errorText += "Slave device failure!";
                    break;
                case 5:
                    errorText += "Acknoledge!";
                    break;
                case 10:
                    errorText += "Gateway path unavailbale!";
                    break;
                case 255:
                    errorText += "Slave timed out!";
                    break;
                case 254:
                    errorText += "Connection is lost!";
                    break;
                case 253:
                    errorText += "Not connected!";
                    break;
            }
        }

        /*
        ==========================================================================
        || Name: GetCRC                                                        ||
        || Parameter: message Byte array mit der Nachricht                       ||
        ||            Start Startindex                                           ||
        ||            Laenge Länge                                               ||
        || Rückgibt: CRC (2-Bytes(Hi-Lo))                                        ||
        || Beschreibung: Berechnung des CRC der Modbus Schnittstelle             ||
        ==========================================================================
        */
        protected void GetCRC(byte[] message, int Start, int Laenge, ref byte[] CRC)
        {
            // Computes the standard Modbus CRC-16. It starts at 0xFFFF and XORs each byte into the
            // low end. Eight shift steps follow, and each one XORs in the reflected polynomial
            // 0xA001 whenever the bit shifted out was 1.
            ushort wertCRC = 0xFFFF;

            // The loop hashes Laenge - 2 bytes starting at Start, so Laenge counts two trailing
            // CRC positions that are themselves left out.
            for (int i = Start; i < Start + Laenge - 2; i++)
            {
                wertCRC ^= message[i];

                for (int j = 0; j < 8; j++)
                {
                    ushort flag = (ushort)(wertCRC & 0x0001);
                    wertCRC >>= 1;
                    wertCRC &= 0x7FFF;

                    if (flag == 1)
                    {
                        wertCRC ^= 0xA001;
                    }
                }
            }
            // The result is split with the low byte in CRC[0] and the high byte in CRC[1], so CRC
            // must hold at least two bytes.
            CRC[1] = (byte)((wertCRC >> 8) & 0x00FF);	// Highbyte
            CRC[0] = (byte)((wertCRC) & 0x00FF); 		// Lowbyte
        }

        /*
        ==========================================================================
        || Name: BuildMessage                                                  ||
        || Parameter: Adresse Geräteadresse des Reglers                          ||
        ||            Fucode Funktionscode                                       ||
        ||            startAdresse Startadresse des Registers                    ||
        ||            registers je nach Funktion die Daten oder Registeranzahl   ||
        || Rückgibt: Message Zusammengebauter Array                              ||
        || Beschreibung: Bauen der gesendeten Nachricht                          ||
        ==========================================================================
        */
        protected byte[] BuildMessage(ushort id, byte Address, byte FuCode, ushort startAddress, short registers)
        {
            // The frame is always 12 bytes. It starts with a 6-byte MBAP header (transaction ID,
            // protocol 0, length), followed by the unit address, function code, a 16-bit start
            // address and a 16-bit count or value. The length field is fixed at 6 because exactly
            // six bytes follow it. For example, ID 111, unit 1, function 3, start 0xCF02 and count
            // 3 give 00 6F 00 00 00 06 01 03 CF 02 00 03.
            byte[] Message = new byte[12];
            //Header
            Message[0] = LibFu.HIGH_BYTE(id);       //ID
            Message[1] = LibFu.LOW_BYTE(id);
            Message[2] = 0;       //Protokoll
            Message[3] = 0;
            Message[4] = 0;       //Testlength
            Message[5] = 6;

            //Data
            Message[6] = Address; //Geräteadresse
            Message[7] = FuCode;  //Funktion

            Message[8] = LibFu.HIGH_BYTE(startAddress);  // Startadresse Hi
            Message[9] = LibFu.LOW_BYTE(startAddress);   // Startadresse Lo

            Message[10] = LibFu.HIGH_BYTE(registers);    // #Register Hi
            Message[11] = LibFu.LOW_BYTE(registers);     // #Register Lo

            return Message;
        }

        /*
        ==========================================================================
        || Name: BuildMessageLong                                              ||
        || Parameter: TCP_MBSendPara Sendeparameter mit Zusatzbytes              ||
        || Rückgibt: Message Zusammengebauter Array                              ||
        || Beschreibung: Bauen der gesendeten Nachricht mit zusätzlichen Datenbyt||
        ==========================================================================
        */
        protected byte[] BuildMessageLong(TCP_ModbusSendeParameter TCP_MBSendPara)
        {
            // The frame length is 12 plus Anzahl_MB_ZusatzBytes, and b_DataC must hold at least
            // that many bytes. Bytes 10 and 11 carry the number of extra bytes, and the extra
            // bytes themselves start at index 12.
            byte[] Message = new byte[12 + TCP_MBSendPara.Anzahl_MB_ZusatzBytes];
            // Zuerst MB_TCP Header
            Message[0] = LibFu.HIGH_BYTE(TCP_MBSendPara.ID); //ID
            Message[1] = LibFu.LOW_BYTE(TCP_MBSendPara.ID); //ID
            Message[2] = 0;       //Protokoll
            Message[3] = 0;
            Message[4] = 0;       //Testlength
            // The MBAP length comes from the caller and has to equal 6 plus the number of extra
            // bytes. LizenzSchreiben and WerkseinstellungSetzen send 8 extra bytes and therefore
            // set 14. Only byte 5 carries the length, so at most 255 bytes can follow the header.
            Message[5] = (byte)TCP_MBSendPara.Anzahl_TCP_MB_Bytes;

            // Dann Modbusframe
            Message[6] = TCP_MBSendPara.Geräteadresse; //Geräteadresse
            Message[7] = TCP_MBSendPara.Funktionscode;  //Funktion

            Message[8] = LibFu.HIGH_BYTE(TCP_MBSendPara.StartAdresse);  // Startadresse Hi
            Message[9] = LibFu.LOW_BYTE(TCP_MBSendPara.StartAdresse);   // Startadresse Lo

            Message[10] = LibFu.HIGH_BYTE(TCP_MBSendPara.Anzahl_MB_ZusatzBytes);    // #Register Hi
            Message[11] = LibFu.LOW_BYTE(TCP_MBSendPara.Anzahl_MB_ZusatzBytes);     // #Register Lo
            int z = 12;
            for (int i = 0; i < TCP_MBSendPara.Anzahl_MB_ZusatzBytes; i++)
            {
                Message[z] = TCP_MBSendPara.b_DataC[i];    // Zusatzbytes
                z++;
            }

            return Message;
        }

        /*
        ==========================================================================
        || Name: Conv2HexToStringBuf                                           ||
        || Parameter: Input 1 Byte                                               ||
        || Beschreibung: Wandelt ein Byte in zwei Hex-Zeichen mit Leerzeichen    ||
        ==========================================================================
        */
        protected String Conv2HexToStringBuf(byte Input)
        {
            // Writes the upper nibble first, then the lower nibble, then a space, so 0x3C becomes
            // "3C ".
            char[] hex = {'0', '1', '2', '3', '4', '5', '6', '7',
						  '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};

            StringBuilder Ausgabebuffer = new StringBuilder();

            byte b;

            b = (byte)((Input & 0xF0) >> 4);
            Ausgabebuffer.Append(hex[b]);
            //hex ohne 0x als Ascii ausgeben
            b = (byte)(Input & 0x0F);
            Ausgabebuffer.Append(hex[b]);

            Ausgabebuffer.Append(' ');

            return Ausgabebuffer.ToString();
        }

        //---------------------------------------------
        //Normale Schreib/Leseroutine
        //---------------------------------------------

        /*
        ==========================================================================
        || Name: WriteReadBuffer                                               ||
        || Parameter: TCP_ModbusSendeParameter: Send Daten im Struct     ||
        ||            Laenge Datenlänge, Modbusframe                             ||
        ||            Rueckmeldeform kurz/Langform der Rückmeldung               ||
        || Rückgibt: d rückempfangene Daten                                      ||
        || Beschreibung: Hauptschreib/leseroutine für MB                         ||
        ==========================================================================					  
        */
        public byte[] WriteReadBuffer(TCP_ModbusSendeParameter TCP_MBSendPara, ref int Laenge, int Rueckmeldeform = MyConst.NO_FUNC)
        {
            // Sends a 12-byte request built from the parameter block, with ZusatzInfo filling the
            // count-or-value field. It returns the reply without its MBAP header, so d[1] is the
            // function code and d[2] the byte count or exception code.
            byte[] Message;
            byte[] d = null;
            int Zeitoption = 0;

            // The cancel check runs before the frame is built, so a cancelled transfer sends
            // nothing at all.
            if (Cancel)
                throw new UserCancelExeption();

            // Zusammenbau der Message
            Message = BuildMessage(TCP_MBSendPara.ID, TCP_MBSendPara.Geräteadresse, TCP_MBSendPara.Funktionscode, TCP_MBSendPara.StartAdresse, TCP_MBSendPara.ZusatzInfo);

            //Schreibe Wert Reglerinterne Zeit lassen
            if (TCP_MBSendPara.Funktionscode == MyConst.MB_COMMAND_006_WRITE_PARAM)
                Zeitoption = 100;

            try
            {
                d = SchreibeLeseFrame(Message, TCP_MBSendPara.ID, Zeitoption);

                // A null reply becomes an exception here. The TimeoutException handler below does
                // not catch it, so it reaches the caller.
                if (d == null)
                    throw new Exception("TCP Not Connected");

                //Lizenzfehler
                if (((d[1] & 0x80) != 0) && (d[2] == 5))
                {
                    LizenzierungAnzeigen = false;
                    throw new ControllerDisabledException();
                }
                else
                    LizenzierungAnzeigen = true;

                //Überprüfung auf Rückmeldelängen
                if (Rueckmeldeform == MyConst.NO_FUNC)
                {
                    //  Z.B. 01 03 06 00 03 00 64 00 02 00 02 00 02 => 02 = 13-2 
                    Laenge = (d[2] + 2);
                }
                else   //Bei Kurzform ist die Länge immer 5
                    Laenge = 5;

            }

            catch (TimeoutException)
            {
            }

            // After a TimeoutException, d is still null and Laenge keeps its input value. Callers
            // index d straight away, so a timeout reaches them as a NullReferenceException inside
            // their own catch blocks.
            return (d);
        }

        /*
        ==========================================================================
        || Name: WriteReadBufferLong                                           ||
        || Parameter: TCP_ModbusSendeParameter: Send Daten im struct        ||
        || Rückgibt: d rückempfangene Daten                                 ||
        || Beschreibung: Hauptschreib/leseroutine für MB                         ||
        ==========================================================================
        */
        public byte[] WriteReadBufferLong(TCP_ModbusSendeParameter TCP_MBSendPara)
        {
            // Used for requests that carry extra data bytes. It always waits with Zeitoption 100,
            // leaves LizenzierungAnzeigen unchanged and does not catch timeouts, so a
            // TimeoutException from the transport reaches the caller directly.
            byte[] d;

            if (Cancel)
                throw new UserCancelExeption();

            byte[] Message;

            // Zusammenbau der Message
            Message = BuildMessageLong(TCP_MBSendPara);

            d = SchreibeLeseFrame(Message, TCP_MBSendPara.ID, 100);
            if (d == null)
                throw new Exception("TCP Not Connected");

            return (d);
        }

        /*
        ==========================================================================
        || Name: SchreibeLeseFrame                                             ||
        || Parameter: Message Modbus-TCP-Frame (MBAP-Header und Modbusframe)     ||
        ||            ID Transaktions-ID                                         ||
        ||            Zeitoption zusätzliche Wartezeit in ms                     ||
        || Rückgibt: Antwort ohne MBAP-Header                                    ||
        || Beschreibung: Sendet den Frame und liest die Antwort; cSioModbus      ||
        ||               überschreibt dies für Modbus RTU                        ||
        ==========================================================================
        */
        protected virtual byte[] SchreibeLeseFrame(byte[] Message, ushort ID, int Zeitoption)
        {
            // Needs MBmaster to have been created by Connect_TCP. While the field is null, this
            // call throws NullReferenceException, which the calling methods' catch blocks then
            // handle.
            return MBmaster.ReadRegister(Message, ID, Zeitoption);
        }

        /*
        ==========================================================================
        || Name: LeseHeartbeatRegister                                         ||
        || Parameter: Funktion, Adresse, Register, Anzahl der Heartbeat-Anfrage  ||
        || Rückgibt: d Datenbytes der Antwort                                    ||
        || Beschreibung: Heartbeat-Anfrage; cSioModbus überschreibt dies für RTU ||
        ==========================================================================
        */
        protected virtual void LeseHeartbeatRegister(ushort Funktion, byte Adresse, ushort Register, ushort Anzahl, ref byte[] d)
        {
            // With no master, the call is skipped and d keeps whatever the caller put in it.
            if (MBmaster != null)
                MBmaster.ReadHeartbeatRegister(Funktion, Adresse, Register, Anzahl, ref d);
        }

        /*
        ==========================================================================
        || Name: byteToString                              							||
        || Parameter: Start Der Startbyte                                        ||
        || Rückgibt: - Der Eintrag des Puffers                                   ||
        || Beschreibung: Kopiert einen Eintrag aus dem Empfangspuffer            ||
        ==========================================================================
        */
        private string byteToString(int Start, int Laenge, byte[] bufferb)
        {
            // Maps each byte to the char with the same code, one char per byte, from
            // bufferb[Start] to bufferb[Start + Laenge - 1]. Bytes 0x41 0x42 give "AB". Zero bytes
            // are kept as '\0' characters and do not end the string.
            StringBuilder Otext = new StringBuilder();
            char b = '\0';

            //Schleife über den Puffer
            for (int i = Start; i < (Laenge + Start); i++)
            {
                b = (char)bufferb[i];
                Otext.Append(b);//Neuen Text hinten anhängen
            }

            return (Otext.ToString());
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits followed by a space, so six bytes give 18
        /// characters with a trailing space, and bytes 0x01 0xAB give "01 AB ".
        /// LadeReglerKonfiguration and PruefeReglerID both format the ident number this way, so
        /// their strings match in format.
        /// </summary>
        private string HexbyteToString(int Start, int Laenge, byte[] bufferb)
        {
            StringBuilder Otext = new StringBuilder();
            byte b = 0;

            //Schleife über den Puffer
            for (int i = Start; i < (Laenge + Start); i++)
            {
                b = bufferb[i];
                Otext.Append(b.ToString("X2") + " ");//Neuen Text hinten anhängen
            }

            return (Otext.ToString());
        }

        /*
        ==========================================================================
        || Name: ErstelleByteArray                                             ||
        || Parameter: buffer Buffer mit der Funktion                             ||
        ||            Lizenz Freischaltstring                                    ||
        || Beschreibung: Aufbauen des Lizenzstrings                              ||
        ==========================================================================
        */
        public void ErstelleByteArray(ref byte[] buffer, string Lizenz)
        {
            // Turns a hex unlock code into 8 bytes in buffer and checks it. Spaces are removed
            // first, and the remaining length must then be exactly 16. Each pair of digits becomes
            // one byte, and byte 7 must equal the low CRC byte over bytes 0 to 6 XOR 0xFF. buffer
            // must hold at least 8 bytes, and every failure throws with a localized message.
            string UHexzahl;
            string Str1 = Lizenz;                  //Temp Strings
            string Str2;

            //Diese Schleife läuft so lange bis keine Leerzeichen mehr vorhanden sind
            while ((Str2 = Str1).IndexOf(' ') >= 0)
            {
                // Each pass removes the first remaining space, so "12 34 AB" becomes "1234AB".
                // Only ' ' is removed; tabs or other separators stay in and make the length or hex
                // check fail.
                Str1 = Str2.Remove((Str2.IndexOf(' ')), 1);
            }

            if (Str1.Length == 16)
            {
                try
                {
                    //Schleife die 8 Mal durchlaufen wird
                    for (int y = 0; y < 8; y++)
                    {
                        UHexzahl = Str1.Substring(y * 2, 2);
                        // Convert.ToByte with base 16 accepts upper and lower case digits. Any
                        // other character throws, and the catch replaces that error with the
                        // localized invalid-character message.
                        buffer[y] = Convert.ToByte(UHexzahl, 16);
                    }
                }
                catch
                {
                    throw new Exception(LocRM.GetString("StrUngueltigeZeichen") + "\n" + LocRM.GetString("StrErlaubt09Af"));
                }

                byte[] CRC = new byte[2];
                //Überprüfung der Freischaltcodes
                GetCRC(buffer, 0, 9, ref CRC);
                if ((byte)(CRC[0] ^ 0xFF) != buffer[7])
                    throw new Exception(LocRM.GetString("StrFehlerImFreischaltcode"));
            }
            else
                throw new Exception(LocRM.GetString("StrFalscheLaenge"));
        }

        /*
        ==========================================================================
        || Name: Unicode2bytesToString                                         ||
        || Parameter: Start Startadresse im Empfangspuffer                       ||
        ||            Ende Endposition im Empfangspuffer                         ||
        ||            bufferb Empfangspuffer                                     ||
        || Ergebnis : Der zusammengesetzte Text                                  ||
        || Beschreibung: Zerlegt Unicode-String und gibt ihn zurück              ||
        ==========================================================================
        */
        private string Unicode2bytesToString(int Start, int Ende, byte[] bufferb)
        {
            // Reads big-endian UTF-16 code units, two bytes per character, from Start up to Ende.
            // i advances once inside the body and once in the for statement. Bytes 0x00 0x41 0x00
            // 0x42 give "AB". Line breaks become spaces, circled digit one becomes 'A', circled
            // two and three become '|', and the result is trimmed, so a text made only of blanks
            // or line breaks comes back empty.
            StringBuilder Otext = new StringBuilder();
            char b = '\0';

            //Schleife über Puffer
            for (int i = Start; i < Ende; i++)
            {
                b = (char)(bufferb[i++] << 8);
                b |= (char)(bufferb[i]);
                Otext.Append(b);
            }

            return (Otext.ToString().Replace('\n', ' ').Replace('\r', ' ').Replace('①', 'A').Replace('②', '|').Replace('③', '|').Trim());
        }

        //------------------------------------
        //    Lesen von Reglerdaten 
        //------------------------------------

        /*
        ==========================================================================
        || Name: LadeReglerKonfiguration                                       ||
        || Parameter: Re Reglerdatensatz                                         ||
        || Beschreibung: Laden der Reglerkonfiguration                           ||
        ==========================================================================
        */
        public cRegler LadeReglerKonfiguration(cRegler Re)
        {
            // Sends function 100 with start 0 and count 0 and decodes a fixed layout. Type is at
            // d[3..4], status at d[5], zone count at d[6] and the 6-byte ident at d[7..12]. Then
            // come the index, versions and serial number, two 16-byte texts from d[25] and d[41],
            // program and step counts at d[57] and d[58], and five reserve words ending at d[68].
            // A reply shorter than 69 bytes makes indexing throw, which is reported as no
            // controller found.
            int Laenge = 0;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();

            // Laden Des Kompletten Datensatzes
            TCP_MBSendPara.ID = 110;
            // Each public method uses its own fixed transaction ID (100 to 120), which
            // SchreibeLeseFrame receives along with the frame.
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            // This conversion sits outside the try, so an address that does not convert to a byte
            // throws unwrapped before any request is sent.
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_100_READ_CONFIG;
            TCP_MBSendPara.ZusatzInfo = 0;

            try
            {
                TCP_MBSendPara.StartAdresse = 0x0000;
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                Re.ReglerTyp = LibFu.TwoByteTo_uShort(d[3], d[4]);
                Re.StatusByte = d[5];
                // Zonenzahl is the zone count that later per-zone loops in this class iterate
                // over, so it must be loaded before they run.
                Re.Zonenzahl = d[6];
                Re.IdentNummer = HexbyteToString(7, 6, d);                       //Identnummer
                Re.KompIndex = LibFu.TwoByteTo_uShort(d[15], d[16]);
                Re.SoftwareVersion = LibFu.TwoByteTo_uShort(d[17], d[18]);
                Re.SprachVersion = LibFu.TwoByteTo_uShort(d[19], d[20]);
                Re.SerienNummer = LibFu.FourByteTo_uLong(d[21], d[22], d[23], d[24]);  //Seriennummer
                Re.TextGeraeteInfo = byteToString(25, 16, d);                      //Geräteinformation
                Re.TextExtInfo = byteToString(41, 16, d);                          //Erweiterungsinformation
                Re.AnzahlProgramme = d[57];
                Re.AnzahlSchritte = d[58];
                Re.Reserve2 = LibFu.TwoByteTo_uShort(d[59], d[60]);
                Re.Reserve3 = LibFu.TwoByteTo_uShort(d[61], d[62]);
                Re.Reserve4 = LibFu.TwoByteTo_uShort(d[63], d[64]);
                Re.Reserve5 = LibFu.TwoByteTo_uShort(d[65], d[66]);
                Re.Reserve6 = LibFu.TwoByteTo_uShort(d[67], d[68]);

            }
            catch (UserCancelExeption eU)
            {
                // Cancel and licensing errors pass up as their own exception types. All other
                // failures are wrapped with the localized no-controller text.
                throw (eU);
            }
            catch (ControllerDisabledException)
            {
                //Wenn Lizenzfehler anstehen, kann es auch keine Adr geben
                throw (new ControllerDisabledException());
            }
            catch (Exception x)
            {
                throw (new Exception(LocRM.GetString("StrKeinenReglerGefunden") + " \n" + x.Message));
            }

            return Re;
        }

        /*
        ==========================================================================
        || Name: LeseAlarmKonfig                                               ||
        || Parameter: Re Reglerdatensatz                                         ||
        || Beschreibung: Alarmkonfiguration der Zone lesen                       ||
        ==========================================================================
        */
        public cRegler LeseAlarmKonfig(cRegler Re)
        {
            // Reads three registers from 0xCF02 and keeps the first (d[3..4]) and the third
            // (d[7..8]). The middle register at d[5..6] is not stored.
            int Laenge = 0;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            TCP_MBSendPara.ID = 111;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
            TCP_MBSendPara.StartAdresse = 0xCF02;
            TCP_MBSendPara.ZusatzInfo = 3;

            try
            {
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                Re.Alarm1Konf = LibFu.TwoByteTo_uShort(d[3], d[4]);
                Re.Alarm2Konf = LibFu.TwoByteTo_uShort(d[7], d[8]);
            }
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }
            catch (Exception x)
            {
                throw (new Exception(LocRM.GetString("StrKonnteAlKonfNichtLesen") + "\n" + x.Message));
            }

            return (Re);
        }

        /*
        ==========================================================================
        || Name: LeseAlarmKonfig1New                                           ||
        || Parameter: Re Reglerdatensatz                                         ||
        || Beschreibung: Alarmkonfiguration 1 aller Zonen lesen                  ||
        ==========================================================================
        */
        public cRegler LeseAlarmKonfig1New(cRegler Re)
        {
            int Laenge = 0;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            // Reads one register per zone starting at 0x3400. Zone z sits at d[3 + 2z], so zone 2
            // is read from d[7] and d[8]. Re.Alarm1Konfig must have at least Zonenzahl entries.
            TCP_MBSendPara.ID = 112;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
            TCP_MBSendPara.StartAdresse = 0x3400;
            TCP_MBSendPara.ZusatzInfo = (Int16)Re.Zonenzahl;

            try
            {
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);
                int z = 0;
                int i = 3;
                while (z < Re.Zonenzahl)
                {
                    Re.Alarm1Konfig[z] = LibFu.TwoByteTo_uShort(d[i], d[i + 1]);
                    z++;
                    i += 2;
                }

            }
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }

            catch (Exception x)
            {
                throw (new Exception(LocRM.GetString("StrKonnteAlKonfNichtLesen") + "\n" + x.Message));
            }

            return (Re);
        }

        /*
        ==========================================================================
        || Name: LeseAlarmKonfig2New                                          ||
        || Parameter: Re Reglerdatensatz                                         ||
        || Beschreibung: Alarmkonfiguration 2 aller Zonen lesen                  ||
        ==========================================================================
        */
        public cRegler LeseAlarmKonfig2New(cRegler Re)
        {
            int Laenge = 0;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            // Works the same as LeseAlarmKonfig1New, but reads from 0x3500 into Alarm2Konfig.
            TCP_MBSendPara.ID = 113;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
            TCP_MBSendPara.StartAdresse = 0x3500;
            TCP_MBSendPara.ZusatzInfo = (Int16)Re.Zonenzahl;

            try
            {
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);
                int z = 0;
                int i = 3;
                while (z < Re.Zonenzahl)
                {
                    Re.Alarm2Konfig[z] = LibFu.TwoByteTo_uShort(d[i], d[i + 1]);
                    z++;
                    i += 2;
                }
            }
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }
            catch (Exception x)
            {
                throw (new Exception(LocRM.GetString("StrKonnteAlKonfNichtLesen") + "\n" + x.Message));
            }

            return (Re);
        }

        /*
        ==========================================================================
        || Name: Is_TCP_Connected
        ==========================================================================
        */
        public bool Is_TCP_Connected()
        {
            if (MBmaster == null)
                return false;

            return MBmaster.Is_TCP_Connected();
        }

        /*
        ==========================================================================
        || Name: PruefeKommunikation                                           ||
        || Parameter: Re Reglerdatensatz                                         ||
        ||            RemoteZeit Zeit für den Heartbeat-Command                  ||
        ==========================================================================
        */
        public bool PruefeKommunikation(cRegler Re, Int16 RemoteZeit)
        {
            // Sends a heartbeat request for register 0xAA55 with RemoteZeit in the count field.
            // The exchange counts as good only when the returned data starts with 0x55 followed by
            // 0xAA. NoComExeption is passed up, and every other failure, including a missing
            // reply, yields false.
            UInt16 ModbusFunktion = MyConst.MB_COMMAND_003_READ_PARAM; //3er Funktion
            byte Adresse = Convert.ToByte(Re.Adresse);
            UInt16 HeartBeatRegister = 0xAA55;
            // A negative RemoteZeit is reinterpreted as its unsigned bit pattern, so -1 is sent as
            // 65535.
            UInt16 wRemoteZeit = (UInt16)RemoteZeit;

            byte[] d = new byte[12];
            try
            {
                // Over TCP, if MBmaster is null, no request is sent. d keeps its 12 zero bytes, and the
                // check below then returns false rather than throwing.
                LeseHeartbeatRegister(ModbusFunktion, Adresse, HeartBeatRegister, wRemoteZeit, ref d);

                if (d == null)
                    throw new Exception("TCP Not Connected");

                if (d[0] != 0x55 || d[1] != 0xAA)
                    throw new Exception("HeartBeat Error");
            }
            catch (NoComExeption NCE)
            {
                throw (NCE);
            }
            catch (Exception)
            {
                return (false);
            }

            return (true);
        }

        /*
        ==========================================================================
        || Name: PruefeReglerID                                                ||
        || Parameter: Re Reglerdatensatz                                         ||
        || Rückgibt: Identnummer des Reglers, leer bei Fehler                    ||
        ==========================================================================
        */
        public string PruefeReglerID(cRegler Re)
        {
            // Repeats the function 100 request of LadeReglerKonfiguration but keeps only the ident
            // number. Any exception, including cancellation and the licensing error, results in an
            // empty string.
            int Laenge = 0;
            string IdentNum;

            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();

            // Laden Reglertype
            TCP_MBSendPara.ID = 114;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_100_READ_CONFIG;
            TCP_MBSendPara.StartAdresse = 0x0000;
            TCP_MBSendPara.ZusatzInfo = 0;

            try
            {
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);
                IdentNum = HexbyteToString(7, 6, d);                               //Identnummer
            }
            catch (Exception)
            {
                return "";
            }
            return IdentNum;
        }

        /*
        ==========================================================================
        || Name: InitialisiereParameterListe                                   ||
        || Parameter: Re Reglerdatensatz                                         ||
        || Beschreibung: Liest die Parameterliste des Reglers ein                ||
        ==========================================================================
        */
        public cRegler InitialisiereParameterListe(cRegler Re)
        {
            // Reads the parameter list one entry per function 101 request, using the entry index
            // 0, 1, 2 and so on as the start address, until an entry comes back with an empty
            // name. Each reply holds the Modbus address at d[3..4], status at d[5..6], level at
            // d[7] and the name from d[9]. The list is cleared first, so after an error it holds
            // only the entries read so far.
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            int Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 115;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_101_READ_PLISTE;
            TCP_MBSendPara.ZusatzInfo = 0;

            IndexZaehler = 0;

            try
            {
                //Zählvariable ParameterListe
                Re.ParameterSatz.Clear();
                while (true)
                {
                    // Post-increment means the first request uses index 0, and IndexZaehler ends
                    // one past the index of the empty entry.
                    TCP_MBSendPara.StartAdresse = IndexZaehler++;

                    //Schreiben Modbus-Frame, Lesen Modbus-Frame
                    byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC); //ParameterList

                    cParameterListe tempPara = new cParameterListe();
                    // The end position Laenge + 9 - 2 - 6 equals d[2] + 3. With a byte count of 6
                    // the name range is empty and the loop stops.
                    tempPara.Name = Unicode2bytesToString(9, Laenge + 9 - 2 - 6, d);
                    if (tempPara.Name.Length < 1) break;          //Wenn kein Name vorhanden ist, dann ist auch kein Datensatz vorhanden
                    tempPara.Status = LibFu.TwoByteTo_uShort(d[5], d[6]);
                    tempPara.ModbusAdresse = LibFu.TwoByteTo_uShort(d[3], d[4]);
                    tempPara.EbenenNummer = d[7];

                    // Parameters flagged ST_KONFPAR are treated as controller-wide, so later loads
                    // and writes handle them for zone 0 only.
                    if ((tempPara.Status & ST_REGLER.ST_KONFPAR) != 0)
                        tempPara.ParamAllgemein = true;
                    else
                        tempPara.ParamAllgemein = false;

                    Re.ParameterSatz.Add(tempPara);   //Parameterliste

                    // Entries at 0xC304 to 0xC307 get 7 more copies at steps of 0x1E, so 0xC304
                    // also yields 0xC322, 0xC340 and so on up to 0xC3D6. The copies share name,
                    // status, level and scope and differ only in address.
                    if (tempPara.ModbusAdresse >= 0xC304 && tempPara.ModbusAdresse <= 0xC307)
                    {
                        for (int part = 1; part <= 7; part++)
                        {
                            cParameterListe tempParaPart = new cParameterListe();
                            tempParaPart.Status = tempPara.Status;
                            tempParaPart.Name = tempPara.Name;
                            tempParaPart.ModbusAdresse = (UInt16)(tempPara.ModbusAdresse + 0x001E * part);
                            tempParaPart.EbenenNummer = tempPara.EbenenNummer;
                            tempParaPart.ParamAllgemein = tempPara.ParamAllgemein;
                            Re.ParameterSatz.Add(tempParaPart);
                        }
                    }
                    else if (tempPara.ModbusAdresse >= 0xC30A)
                    {
                        // Entries at 0xC30A to 0xC30C gain 63 copies each. First come 7 at +3 per
                        // part, then 56 at +3 per type plus 0x1E per part. For 0xC30A, the first
                        // loop adds 0xC30D to 0xC31F, and part 1, type 0 of the second loop gives
                        // 0xC328. Addresses above 0xC30C are kept without copies.
                        if (tempPara.ModbusAdresse <= 0xC30C)
                        {
                            //TW-Part 1 -> 7
                            for (int part = 1; part <= 7; part++)
                            {
                                cParameterListe tempParaPart = new cParameterListe();
                                tempParaPart.Status = tempPara.Status;
                                tempParaPart.Name = tempPara.Name;
                                tempParaPart.ModbusAdresse = (UInt16)(tempPara.ModbusAdresse + 0x0003 * part);
                                tempParaPart.EbenenNummer = tempPara.EbenenNummer;
                                tempParaPart.ParamAllgemein = tempPara.ParamAllgemein;
                                Re.ParameterSatz.Add(tempParaPart);
                            }

                            //TW-Part 1 -> 7 , type -> 0 -> 7
                            for (int part = 1; part <= 7; part++)
                            {
                                for (int type = 0; type <= 7; type++)
                                {
                                    cParameterListe tempParaPart = new cParameterListe();
                                    tempParaPart.Status = tempPara.Status;
                                    tempParaPart.Name = tempPara.Name;
                                    tempParaPart.ModbusAdresse = (UInt16)(tempPara.ModbusAdresse + 0x0003 * type + 0x001E * part);
                                    tempParaPart.EbenenNummer = tempPara.EbenenNummer;
                                    tempParaPart.ParamAllgemein = tempPara.ParamAllgemein;
                                    Re.ParameterSatz.Add(tempParaPart);
                                }
                            }
                        }
                    }
                }
            }
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }
            catch (Exception x)
            {
                throw (new Exception(LocRM.GetString("StrFehleInitParaList") + "\n" + x.Message));
            }

            return Re;
        }

        /*
        ==========================================================================
        || Name: LadeDatensatz                                                 ||
        || Parameter: Re Reglerdatensatz                                         ||
        ||            StatusAbhaengig die zu ladenden Parameter (Statusmaske)    ||
        ||            ZoneX Zone, -1 = alle                                      ||
        ||            ParaStatus Status des Parameters                           ||
        || Beschreibung: Laden der Parameterdaten aus dem Regler                 ||
        ==========================================================================
        */
        public cRegler LadeDatensatz(cRegler Re, UInt16 StatusAbhaengig, Int16 ZoneX = -1, UInt16 ParaStatus = 0)
        {
            // Loads value, exponent, limits and texts for each parameter whose status matches
            // StatusAbhaengig, or for all parameters with ST_EGAL. It sends one function 102
            // request per parameter and zone, at the base address plus the zone number. Results go
            // into PL.ParamSatzDaten indexed by zone, so InitialisiereParameterListe must have
            // filled ParameterSatz first.
            int oberes_Limit;
            int unteres_Limit;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            int Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 117;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_102_READ_PARAM;

            try
            {
                //Zählvariable ParameterListe
                foreach (cParameterListe PL in Re.ParameterSatz)
                {
                    if (StatusAbhaengig == ST_REGLER.ST_EGAL || (PL.Status & StatusAbhaengig) != 0)
                    {
                        // With ZoneX set and ST_KONFPAR in ParaStatus, only zone 0 of every
                        // matching parameter is loaded. With ZoneX set otherwise, only zone ZoneX
                        // of zone-specific parameters is loaded. With ZoneX = -1, controller-wide
                        // parameters load zone 0 and the rest load zones 0 to Zonenzahl - 1. For
                        // example, Zonenzahl 4 and base 0x2000 request 0x2000 to 0x2003.
                        if (ZoneX != -1)
                        {
                            // Laden Generelle Parameter
                            if ((ParaStatus & ST_REGLER.ST_KONFPAR) == ST_REGLER.ST_KONFPAR)
                            {
                                unteres_Limit = 0;
                                oberes_Limit = 1;
                            }
                            else //Laden Zonenspezifische
                            {
                                if (PL.ParamAllgemein == true) //wenn Allgemeir Param
                                    continue;    //nicht laden!!

                                unteres_Limit = ZoneX;
                                oberes_Limit = ZoneX + 1;
                            }
                        }
                        else //Generell
                        {
                            unteres_Limit = 0;
                            if (PL.ParamAllgemein == true)
                                oberes_Limit = 1;
                            else
                                oberes_Limit = Re.Zonenzahl;
                        }

                        // For ST_ALLEGLEICH parameters, zone 0 is requested with count 1 and
                        // decoded fully. Other zones are requested with count 0, and only their
                        // status and value are decoded; exponent, limits and texts are copied from
                        // ParamSatzDaten[0]. Zone 0 must therefore already be stored before
                        // another zone of such a parameter is loaded.
                        if ((PL.Status & ST_REGLER.ST_ALLEGLEICH) == ST_REGLER.ST_ALLEGLEICH)
                        {
                            for (int ControllerZone = unteres_Limit; ControllerZone < oberes_Limit; ControllerZone++)
                            {
                                if (ControllerZone == 0)
                                    TCP_MBSendPara.ZusatzInfo = 0x0001;
                                else
                                    TCP_MBSendPara.ZusatzInfo = 0x0000;
                                TCP_MBSendPara.StartAdresse = (UInt16)(PL.ModbusAdresse + ControllerZone);

                                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);
                                // A 5 ms pause follows every request in this loop.
                                System.Threading.Thread.Sleep(5);

                                if ((d[1] & 0x80) != 0)
                                {
                                    // The function code in the message is recovered by subtracting
                                    // 0x80, so 0x86 gives 6, and the address is shown in hex.
                                    throw (new Exception("Error in Answer " + (d[1] - 128).ToString() + " / Errorcode:" + d[2].ToString() + " / Modbusadr:" + (PL.ModbusAdresse + (UInt16)ControllerZone).ToString("X")));
                                }
                                else if (d.Length < 7)
                                {
                                    throw (new Exception("Answer to short " + (PL.ModbusAdresse + (UInt16)ControllerZone).ToString()));
                                }
                                cParameterDatensatz tempPara = new cParameterDatensatz();
                                tempPara.Status = LibFu.TwoByteTo_uShort(d[3], d[4]);
                                tempPara.Wert = LibFu.TwoByteToInt(d[5], d[6]);

                                if (ControllerZone == 0)
                                {
                                    tempPara.Exponent = LibFu.TwoByteToInt(d[7], d[8]);
                                    tempPara.Min = LibFu.TwoByteToInt(d[9], d[10]);
                                    tempPara.Max = LibFu.TwoByteToInt(d[11], d[12]);
                                    if ((tempPara.Status & ST_REGLER.ST_TXTZAHL) == ST_REGLER.ST_TXTZAHL)
                                    {
                                        tempPara.PosSondertextzeichen = LibFu.TwoByteToInt(d[13], d[14]);
                                        // Only parameters with ST_TXTZAHL carry a text position at
                                        // d[13..14] and a UTF-16 text running from d[15] to the
                                        // end of the data.
                                        tempPara.Sondertext = Unicode2bytesToString(15, Laenge + 15 - 2 - 12, d);
                                    }
                                    else
                                    {
                                        tempPara.PosSondertextzeichen = 0;
                                        tempPara.Sondertext = "";
                                    }
                                }
                                else
                                {
                                    tempPara.Exponent = PL.ParamSatzDaten[0].Exponent;
                                    tempPara.Min = PL.ParamSatzDaten[0].Min;
                                    tempPara.Max = PL.ParamSatzDaten[0].Max;
                                    tempPara.PosSondertextzeichen = PL.ParamSatzDaten[0].PosSondertextzeichen;
                                    tempPara.Sondertext = PL.ParamSatzDaten[0].Sondertext;
                                }

                                // This carries over scan texts already read for this zone, so that
                                // reloading values keeps them. When the zone is not stored yet
                                // there is nothing to carry over.
                                if (PL.ParamSatzDaten.Count > ControllerZone)
                                    tempPara.ScanTexte = PL.ParamSatzDaten[ControllerZone].ScanTexte;

                                // Add appends at index Count, which lines up with ControllerZone
                                // only when zones are stored in ascending order from 0. An
                                // existing entry is replaced in place instead.
                                if (PL.ParamSatzDaten.Count <= ControllerZone)
                                    PL.ParamSatzDaten.Add(tempPara);
                                else
                                    PL.ParamSatzDaten[ControllerZone] = tempPara;
                            }
                        }
                        else
                        {
                            // All other parameters are requested with count 1 and decoded fully
                            // for each zone. A reply shorter than 13 bytes is rejected before
                            // d[12] is read.
                            TCP_MBSendPara.ZusatzInfo = 0x0001;
                            for (int ControllerZone = unteres_Limit; ControllerZone < oberes_Limit; ControllerZone++)
                            {
                                TCP_MBSendPara.StartAdresse = (UInt16)(PL.ModbusAdresse + ControllerZone);

                                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);
                                System.Threading.Thread.Sleep(5);

                                if ((d[1] & 0x80) != 0)
                                {
                                    throw (new Exception("Error in Answer " + (d[1] - 128).ToString() + " / Errorcode:" + d[2].ToString() + " / Modbusadr:" + (PL.ModbusAdresse + (UInt16)ControllerZone).ToString("X")));
                                }
                                else if (d.Length < 13)
                                {
                                    throw (new Exception("Answer to short " + (PL.ModbusAdresse + (UInt16)ControllerZone).ToString()));
                                }

                                cParameterDatensatz tempPara = new cParameterDatensatz();
                                tempPara.Status = LibFu.TwoByteTo_uShort(d[3], d[4]);
                                tempPara.Wert = LibFu.TwoByteToInt(d[5], d[6]);
                                tempPara.Exponent = LibFu.TwoByteToInt(d[7], d[8]);
                                tempPara.Min = LibFu.TwoByteToInt(d[9], d[10]);
                                tempPara.Max = LibFu.TwoByteToInt(d[11], d[12]);

                                if ((tempPara.Status & ST_REGLER.ST_TXTZAHL) == ST_REGLER.ST_TXTZAHL)
                                {
                                    tempPara.PosSondertextzeichen = LibFu.TwoByteToInt(d[13], d[14]);
                                    tempPara.Sondertext = Unicode2bytesToString(15, Laenge + 15 - 2 - 12, d);
                                }
                                else
                                {
                                    tempPara.PosSondertextzeichen = 0;
                                    tempPara.Sondertext = "";
                                }

                                if (PL.ParamSatzDaten.Count > ControllerZone)
                                    tempPara.ScanTexte = PL.ParamSatzDaten[ControllerZone].ScanTexte;

                                //neuer Datentag eintragen
                                if (PL.ParamSatzDaten.Count <= ControllerZone)
                                    PL.ParamSatzDaten.Add(tempPara);
                                else
                                    PL.ParamSatzDaten[ControllerZone] = tempPara;
                            }
                        }
                    }
                }
            }
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }
            catch (Exception x)
            {
                // Any failure is wrapped with a fixed prefix; only cancellation keeps its own
                // type.
                throw (new Exception("Ladefehler: " + x.Message));
            }

            return Re;
        }

        /*
        ==========================================================================
        || Name: ScanTexteLesen                                                ||
        || Parameter: Re Reglerdatensatz                                         ||
        ||            StatusAbhaengig die zu ladenden Parameter (Statusmaske)    ||
        ||            ZoneX Zone, -1 = alle                                      ||
        ||            ParaStatus Status des Parameters                           ||
        || Beschreibung: Laden der Scantexte der Textparameter                   ||
        ==========================================================================
        */
        public cRegler ScanTexteLesen(cRegler Re, UInt16 StatusAbhaengig, Int16 ZoneX = -1, UInt16 ParaStatus = 0)
        {
            // Fills ScanTexte of text parameters (ST_TXTPAR) using function 103, following the
            // same status filter and zone rules as LadeDatensatz. For each zone it clears the
            // stored list and then requests every value from Min to Max. It relies on the Min and
            // Max that LadeDatensatz stored, and a zone missing from ParamSatzDaten makes indexing
            // throw.
            int oberes_Limit;
            int unteres_Limit;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            int Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 118;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_103_READ_TEXT;
            TCP_MBSendPara.ZusatzInfo = 0x0001;

            IndexZaehler = 0;

            try
            {
                //Zählvariable ParameterListe
                foreach (cParameterListe PL in Re.ParameterSatz)
                {
                    if ((PL.Status & ST_REGLER.ST_TXTPAR) == ST_REGLER.ST_TXTPAR)
                    {
                        if (StatusAbhaengig == ST_REGLER.ST_EGAL || (PL.Status & StatusAbhaengig) != 0)
                        {
                            if (ZoneX != -1)
                            {
                                // Laden Generelle Parameter
                                if ((ParaStatus & ST_REGLER.ST_KONFPAR) == ST_REGLER.ST_KONFPAR)
                                {
                                    unteres_Limit = 0;
                                    oberes_Limit = 1;
                                }
                                else //Laden Zonenspezifische
                                {
                                    if (PL.ParamAllgemein == true) //wenn Allgemeir Param
                                        continue;    //nicht laden!!

                                    unteres_Limit = ZoneX;
                                    oberes_Limit = ZoneX + 1;
                                }
                            }
                            else //Generell
                            {
                                unteres_Limit = 0;
                                if (PL.ParamAllgemein == true)
                                    oberes_Limit = 1;
                                else
                                    oberes_Limit = Re.Zonenzahl;
                            }

                            for (int ControllerZone = unteres_Limit; ControllerZone < oberes_Limit; ControllerZone++)
                            {
                                TCP_MBSendPara.StartAdresse = (UInt16)(PL.ModbusAdresse + ControllerZone);
                                // Because the list is cleared first, a failure partway through
                                // leaves a partial list for this zone.
                                PL.ParamSatzDaten[ControllerZone].ScanTexte.Clear();

                                // There is one request per value, so Min 0 and Max 3 give four
                                // requests. The value is sent as (byte)j, so a negative j goes out
                                // as its low byte, for example -1 as 255.
                                for (Int16 j = PL.ParamSatzDaten[ControllerZone].Min; j <= PL.ParamSatzDaten[ControllerZone].Max; j++)
                                {
                                    TCP_MBSendPara.ZusatzInfo = (byte)j;

                                    //Schreiben Modbus-Frame, Lesen Modbus-Frame
                                    byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);
                                    System.Threading.Thread.Sleep(5);

                                    cParameterScanTexte tempPara = new cParameterScanTexte();
                                    tempPara.Wert = LibFu.TwoByteTo_uShort(d[3], d[4]);
                                    // The value is at d[3..4] and the text starts at d[5]. The end
                                    // position Laenge + 5 - 2 - 2 again equals d[2] + 3.
                                    tempPara.ScanText = Unicode2bytesToString(5, Laenge + 5 - 2 - 2, d);

                                    PL.ParamSatzDaten[ControllerZone].ScanTexte.Add(tempPara);
                                }

                                //Wenn mehrere Zonen, dann die allegleichen Parameter kopieren
                                if ((PL.Status & ST_REGLER.ST_ALLEGLEICH) == ST_REGLER.ST_ALLEGLEICH)
                                {
                                    // For ST_ALLEGLEICH parameters, zones 1 to oberes_Limit - 1
                                    // take zone 0's ScanTexte instead of sending their own
                                    // requests. This loop reuses ControllerZone and leaves it at
                                    // oberes_Limit, so the outer loop ends after the first zone of
                                    // the range.
                                    for (ControllerZone = 1; ControllerZone < oberes_Limit; ControllerZone++)   //Zone 0 überspringen
                                    {
                                        PL.ParamSatzDaten[ControllerZone].ScanTexte = PL.ParamSatzDaten[0].ScanTexte;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Exeptionhandling
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }
            catch (Exception x)
            {
                // Errors other than cancellation are rethrown carrying only their message.
                throw (new Exception(x.Message));
            }
            return Re;
        }

        /*
        ==========================================================================
        || Name: UebertrageWert                                                ||
        || Parameter: wert                                                       ||
        ||            ParaIndex Parameterindex                                   ||
        ||            Re Reglerdatensatz                                         ||
        ||            AlterWert zurückgelesener Wert bei Abweichung              ||
        || Beschreibung: Überträgt einen neuen Wert in den Regler und liest ihn   ||
        ||               zur Kontrolle zurück                                    ||
        ==========================================================================
        */
        public void UebertrageWert(Int16 wert, UInt16 ParaIndex, cRegler Re, ref Int16 AlterWert)
        {
            // Writes one register with function 6, waits 10 ms, reads it back with function 3 and
            // compares. Errors from both steps are collected into one text and thrown together,
            // wrapped with the localized transfer error. For example, writing 250 when the
            // controller keeps 200 sets AlterWert to 200 and reports 250 as not written. AlterWert
            // is left unchanged when the values match.
            string errorStr = string.Empty;

            if (Cancel)
            {
                // This check sits outside the try. A cancel raised later inside WriteReadBuffer is
                // caught below and wrapped like any other error.
                throw new UserCancelExeption();
            }

            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;

            TCP_MBSendPara.ID = 119;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_006_WRITE_PARAM;
            TCP_MBSendPara.StartAdresse = ParaIndex;
            TCP_MBSendPara.ZusatzInfo = wert;

            try
            {

                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                // An exception reply does not stop the method: the error text is recorded and the
                // read-back still runs. Code 1 gets its own illegal-function message, and other
                // codes are reported by number.
                if ((d[1] & 0x80) != 0)
                {
                    if (d[2] == 1)
                    {
                        errorStr += (LocRM.GetString("StrFehlerIllegaleFunktion") + "\n" +
                        LocRM.GetString("StrErrorSchreibenNichtMoeglich") + "\n");
                    }
                    else
                    {
                        errorStr += (LocRM.GetString("StrFehler") + ": " + d[2].ToString() + "\n");
                    }
                }

                System.Threading.Thread.Sleep(10); //12.05.09 von 25 auf 10 geändert

                // ab hier  -> Alten Wert Lesen
                TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
                TCP_MBSendPara.StartAdresse = ParaIndex;
                TCP_MBSendPara.ZusatzInfo = 0x0001;

                d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                // The read-back is taken as a signed 16-bit value so it compares directly with
                // wert; 0xFFFF reads as -1.
                Int16 AktuellerWert = (Int16)LibFu.TwoByteTo_uShort(d[3], d[4]);

                if (AktuellerWert != wert)
                {
                    errorStr += (LocRM.GetString("StrWert") + " " + wert.ToString() +
                    LocRM.GetString("StrKonnteNichtGeschrWerden") + "\n");
                    AlterWert = AktuellerWert;
                }

                if (errorStr != string.Empty)
                {
                    throw new Exception(errorStr);
                }

            }
            catch (Exception x)
            {
                throw new Exception(LocRM.GetString("StrKonnteWertNichtUebertr") + "\n" + x.Message);
            }
        }


        /*
        ==========================================================================
        || Name: SchreibeWert                                                  ||
        || Parameter: wert                                                       ||
        ||            ParaIndex Parameterindex                                   ||
        ||            Re Reglerdatensatz                                         ||
        || Beschreibung: Überträgt einen neuen Wert in den Regler                ||
        ==========================================================================
        */
        public void SchreibeWert(Int16 wert, UInt16 ParaIndex, cRegler Re)
        {
            // Performs the same write and exception check as UebertrageWert but with no pause and
            // no read-back, so a value the controller stores differently is not detected here.
            string errorStr = string.Empty;

            if (Cancel)
            {
                throw new UserCancelExeption();
            }

            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;

            TCP_MBSendPara.ID = 120;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_006_WRITE_PARAM;
            TCP_MBSendPara.StartAdresse = ParaIndex;
            TCP_MBSendPara.ZusatzInfo = wert;

            try
            {
                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                if ((d[1] & 0x80) != 0)
                {
                    if (d[2] == 1)
                    {
                        errorStr += (LocRM.GetString("StrFehlerIllegaleFunktion") + "\n" +
                        LocRM.GetString("StrErrorSchreibenNichtMoeglich") + "\n");
                    }
                    else
                    {
                        errorStr += (LocRM.GetString("StrFehler") + ": " + d[2].ToString() + "\n");
                    }
                }

                if (errorStr != string.Empty)
                {
                    throw new Exception(errorStr);
                }

            }
            catch (Exception x)
            {
                throw new Exception(LocRM.GetString("StrKonnteWertNichtUebertr") + "\n" + x.Message);
            }
        }

        /*
        ==========================================================================
        || Name: LadeProzessabbild                                             ||
        || Parameter: ZoneList Liste der Zonen                                   ||
        ||            Re Reglerdatensatz                                         ||
        || Beschreibung: Liest Istwert, Stellgrad, Status und Strom der Zonen    ||
        ==========================================================================
        */
        public void LadeProzessabbild(ref List<cZone> ZoneList, cRegler Re)
        {
            // Reads the live values of all zones in one request from 0xC000. The reply has one
            // leading register, then four registers per zone: actual value, output level,
            // status/alarm and current. An empty ZoneList returns before anything is sent.
            if (ZoneList.Count <= 0)
                return;

            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 100;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
            TCP_MBSendPara.StartAdresse = 0xC000;

            //4 Werte pro Zone + status String
            TCP_MBSendPara.ZusatzInfo = (Int16)(Re.Zonenzahl * 4 + 1);
            // The count is capped at 125 registers, the Modbus limit for a single read. Since 31
            // zones need 31 * 4 + 1 = 125, this matches the 31-zone limit of the decode loop
            // below; with 40 zones, only the first 31 are updated.
            if (TCP_MBSendPara.ZusatzInfo > 125)//Error ab 127
                TCP_MBSendPara.ZusatzInfo = 125;

            try
            {
                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                int ZonenZaehl;
                if (Re.Zonenzahl > 31)
                    ZonenZaehl = 31;
                else
                    ZonenZaehl = Re.Zonenzahl;

                int z = 0;
                // Zone data starts at d[5] because d[3..4] holds the leading register. Zone z
                // occupies d[5 + 8z] to d[12 + 8z], so zone 1 uses d[13] to d[20].
                int i = 5;

                while (z < ZonenZaehl)
                {
                    ZoneList[z].IstWert = LibFu.TwoByteToInt(d[i], d[i + 1]);
                    ZoneList[z].StellGrad = LibFu.TwoByteToInt(d[i + 2], d[i + 3]);
                    ZoneList[z].Status_Alarm = LibFu.TwoByteToInt(d[i + 4], d[i + 5]);
                    ZoneList[z].StromIstwert = LibFu.TwoByteToInt(d[i + 6], d[i + 7]);
                    z++;
                    i += 8;
                }
            }
            catch (ControllerDisabledException)
            {
                // Only the licensing error keeps its type; cancellation and all other errors are
                // rethrown as plain exceptions with the same message.
                throw (new ControllerDisabledException());
            }
            catch (Exception x)
            {
                throw new Exception(x.Message);
            }
        }

        /*
        ==========================================================================
        || Name: LadeProzessSollwerte                                          ||
        || Parameter: ZoneList Liste der Zonen                                   ||
        ||            Re Reglerdatensatz                                         ||
        || Beschreibung: Liest die Sollwerte 1 der Zonen                         ||
        ==========================================================================
        */
        public void LadeProzessSollwerte(ref List<cZone> ZoneList, cRegler Re)
        {
            // Reads one register per zone from 0x2000, with zone z's setpoint at d[3 + 2z].
            // ZoneList must hold at least Zonenzahl entries, and the count is not capped here as
            // it is in LadeProzessabbild.
            if (ZoneList.Count <= 0)
                return;

            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 101;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
            TCP_MBSendPara.StartAdresse = 0x2000;
            TCP_MBSendPara.ZusatzInfo = (Int16)Re.Zonenzahl;

            try
            {
                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                int z = 0;
                int i = 3;

                while (z < Re.Zonenzahl)
                {
                    ZoneList[z].SollWert1 = LibFu.TwoByteToInt(d[i], d[i + 1]);
                    z++;
                    i += 2;
                }
            }
            catch (Exception x)
            {
                throw new Exception(x.Message);
            }
        }

        /*
        ==========================================================================
        || Name: LadeProzessExponenten                                         ||
        || Parameter: ZoneList Liste der Zonen                                   ||
        ||            Re Reglerdatensatz                                         ||
        || Beschreibung: Liest die Exponenten der Zonen                          ||
        ==========================================================================
        */
        public void LadeProzessExponenten(ref List<cZone> ZoneList, cRegler Re)
        {
            // Uses the same layout as LadeProzessSollwerte, reading from 0x1D00 into each zone's
            // Exponent.
            if (ZoneList.Count <= 0)
                return;

            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 102;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
            TCP_MBSendPara.StartAdresse = 0x1D00;
            TCP_MBSendPara.ZusatzInfo = (Int16)Re.Zonenzahl;

            try
            {
                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                int z = 0;
                int i = 3;

                while (z < Re.Zonenzahl)
                {
                    ZoneList[z].Exponent = LibFu.TwoByteToInt(d[i], d[i + 1]);
                    z++;
                    i += 2;
                }
            }
            catch (Exception x)
            {
                throw new Exception(x.Message);
            }
        }

        /*
        ==========================================================================
        || Name: LadeParaSollwert2Aktiv                                        ||
        || Parameter: Re Reglerdatensatz                                         ||
        ||            Sollwert2Aktiv Ergebnis                                    ||
        || Beschreibung: Liest, ob Sollwert 2 aktiv ist                          ||
        ==========================================================================
        */
        public void LadeParaSollwert2Aktiv(cRegler Re, ref Boolean Sollwert2Aktiv)
        {
            // Reads the single register 0xCF15; any nonzero value sets Sollwert2Aktiv to true.
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 104;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_003_READ_PARAM;
            TCP_MBSendPara.StartAdresse = 0xCF15;
            TCP_MBSendPara.ZusatzInfo = 0x0001;
            try
            {
                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                if (LibFu.TwoByteToInt(d[3], d[4]) != 0)
                {
                    Sollwert2Aktiv = true;
                }
                else
                {
                    Sollwert2Aktiv = false;
                }
            }
            catch (Exception x)
            {
                throw new Exception("Error Load Setpoint2 active\n" + x.Message);
            }
        }

        /*
        ==========================================================================
        || Name: ParameterSchreiben                                            ||
        || Parameter:    Re Reglerdatensatz                                      ||
        || Beschreibung: Schreibt die Werte der aktuellen Parameterzonen
        ||               in den Regler                                           ||
        ==========================================================================
        */
        public void ParameterSchreiben(cRegler Re)
        {
            // Writes every stored value back with function 6, parameter by parameter and zone by
            // zone; controller-wide parameters write zone 0 only. The first failed check stops the
            // loop, so earlier writes stay in the controller. UebertragungOK is cleared first and
            // set only after the whole list has gone through. ParamSatzDaten must hold an entry
            // for every zone written, as LadeDatensatz leaves it.
            UInt16 AnzahlZonen;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;
            Re.UebertragungOK = false;

            //Vorbelegungen
            TCP_MBSendPara.ID = 106;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_006_WRITE_PARAM;

            try
            {
                //Zählvariable ParameterListe
                foreach (cParameterListe PL in Re.ParameterSatz)
                {
                    // Address 0x7D00 and read-only parameters are skipped.
                    if (PL.ModbusAdresse != 0x7D00 && ((PL.Status & (ST_REGLER.ST_READ_ONLY)) != (ST_REGLER.ST_READ_ONLY)))
                    {
                        if (PL.ParamAllgemein == true)
                        {
                            AnzahlZonen = 1;
                        }
                        else
                            AnzahlZonen = Re.Zonenzahl;
                        for (UInt16 i = 0; i < AnzahlZonen; i++)
                        {
                            // Zone i's register is the parameter's base address plus i.
                            TCP_MBSendPara.StartAdresse = (UInt16)(PL.ModbusAdresse + i);
                            TCP_MBSendPara.ZusatzInfo = PL.ParamSatzDaten[i].Wert;

                            //Schreiben Modbus-Frame, Lesen Modbus-Frame
                            byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.SHORTFORM);

                            // Function 6 | 0x80 = 0x86 marks the exception reply to function 6, and d[2]
                            // then holds its code.
                            if (d[1] == (MyConst.MB_COMMAND_006_WRITE_PARAM | 0x80))
                            {
                                switch (d[2])
                                {
                                    case 1:
                                        throw new Exception("ILLEGAL FUNCTION  Adr: 0x" + TCP_MBSendPara.StartAdresse.ToString("X4"));
                                    case 2:
                                        throw new Exception("ILLEGAL DATA ADDRESS  Adr: 0x" + TCP_MBSendPara.StartAdresse.ToString("X4"));
                                    case 3:
                                        throw new Exception("ILLEGAL DATA VALUE  Adr: 0x" + TCP_MBSendPara.StartAdresse.ToString("X4"));
                                    default:
                                        throw new Exception("ERROR Nr.:" + d[2].ToString("X2") + "  Adr: 0x" + TCP_MBSendPara.StartAdresse.ToString("X4"));
                                }
                            }
                            else if (LibFu.TwoByteToInt(d[4], d[5]) != TCP_MBSendPara.ZusatzInfo)
                            {
                                // A normal function 6 reply echoes the address and the value, so
                                // d[4..5] must equal the value sent; otherwise this error is
                                // raised.
                                throw new Exception(LocRM.GetString("StrFalschenWertZurueckGelesen"));
                            }
                        }
                    }
                }
            }
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }
            catch (Exception x)
            {
                throw new Exception(LocRM.GetString("StrFehlerBeiParamSchreiben") + "\n" + x.Message);
            }
            // This line is reached only when no parameter threw.
            Re.UebertragungOK = true;
        }

        /*
        ==========================================================================
        || Name: KopiereZone                                                   ||
        || Parameter: Re Reglerdatensatz                                         ||
        ||            QuellZone Zone die überschreibt                            ||
        ||            ZielZone zu überschreibende Zone                           ||
        || Beschreibung: Kopiert alle zonenspezifischen Parameter der QuellZone
        ||               in die ZielZone des Reglers und liest diese zurück
        ==========================================================================
        */
        public void KopiereZone(cRegler Re, Int16 QuellZone, Int16 ZielZone)
        {
            // Copies zone QuellZone to zone ZielZone in three passes. First it writes the stored
            // source values of writable zone-specific parameters to the target zone's registers.
            // Then it reads every zone-specific parameter of the target zone back with function
            // 102. Finally it reloads the target zone's texts for text parameters. Level 0xB and
            // address 0x7D00 are not written but are still read back.
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();
            Int32 Laenge = 0;

            //Vorbelegungen
            TCP_MBSendPara.ID = 107;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 6;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_006_WRITE_PARAM;

            try
            {
                //Zählvariable ParameterListe
                foreach (cParameterListe PL in Re.ParameterSatz)
                {
                    if (PL.ParamAllgemein == false)
                    {
                        if (PL.EbenenNummer != 0xB && PL.ModbusAdresse != 0x7D00 && (PL.Status & ST_REGLER.ST_READ_ONLY) != ST_REGLER.ST_READ_ONLY)
                        {
                            TCP_MBSendPara.StartAdresse = (UInt16)(PL.ModbusAdresse + ZielZone);
                            TCP_MBSendPara.ZusatzInfo = PL.ParamSatzDaten[QuellZone].Wert;

                            //Schreiben Modbus-Frame, Lesen Modbus-Frame
                            byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.SHORTFORM);

                            // Each write reply must echo the value just sent in d[4..5].
                            if (LibFu.TwoByteToInt(d[4], d[5]) != TCP_MBSendPara.ZusatzInfo)
                            {
                                throw new Exception(LocRM.GetString("StrFalschenWertZurueckGelesen"));
                            }
                        }
                    }
                }

                //Zählvariable ParameterListe
                TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_102_READ_PARAM;
                // Count 1 requests the full record, so each reply is decoded with exponent and
                // limits. Text fields are read only when Laenge > 14, which means the byte count
                // is above 12.
                TCP_MBSendPara.ZusatzInfo = 0x0001;
                foreach (cParameterListe PL in Re.ParameterSatz)
                {
                    if (PL.ParamAllgemein == false)
                    {
                        TCP_MBSendPara.StartAdresse = (UInt16)(PL.ModbusAdresse + ZielZone);

                        //Schreiben Modbus-Frame, Lesen Modbus-Frame
                        byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                        cParameterDatensatz tempPara = new cParameterDatensatz();
                        tempPara.Status = LibFu.TwoByteTo_uShort(d[3], d[4]);
                        tempPara.Wert = LibFu.TwoByteToInt(d[5], d[6]);
                        tempPara.Exponent = LibFu.TwoByteToInt(d[7], d[8]);
                        tempPara.Min = LibFu.TwoByteToInt(d[9], d[10]);
                        tempPara.Max = LibFu.TwoByteToInt(d[11], d[12]);

                        if (Laenge > 14)
                        {
                            tempPara.PosSondertextzeichen = LibFu.TwoByteToInt(d[13], d[14]);
                            tempPara.Sondertext = Unicode2bytesToString(15, Laenge + 15 - 2 - 12, d);
                        }

                        // When ParamSatzDaten has an entry at ZielZone, its scan texts are carried
                        // over. When Count equals ZielZone, the new record is appended as that
                        // zone.
                        if (PL.ParamSatzDaten.Count != ZielZone)
                            tempPara.ScanTexte = PL.ParamSatzDaten[ZielZone].ScanTexte;

                        //neuer Datentag eintragen
                        if (PL.ParamSatzDaten.Count <= ZielZone)
                            PL.ParamSatzDaten.Add(tempPara);
                        else
                            PL.ParamSatzDaten[ZielZone] = tempPara;
                    }
                }

                //Zählvariable ParameterListe
                TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_103_READ_TEXT;
                TCP_MBSendPara.ZusatzInfo = 0x0001;
                foreach (cParameterListe PL in Re.ParameterSatz)
                {
                    if ((PL.ParamAllgemein != true) && ((PL.Status & ST_REGLER.ST_TXTPAR) == ST_REGLER.ST_TXTPAR))
                    {
                        TCP_MBSendPara.StartAdresse = (UInt16)(PL.ModbusAdresse + ZielZone);
                        PL.ParamSatzDaten[ZielZone].ScanTexte.Clear();
                        // Sends the same per-value text requests as ScanTexteLesen, for the target
                        // zone only, using the Min and Max just read back.
                        for (Int16 j = PL.ParamSatzDaten[ZielZone].Min; j <= PL.ParamSatzDaten[ZielZone].Max; j++)
                        {
                            TCP_MBSendPara.ZusatzInfo = (byte)j;
                            //Schreiben Modbus-Frame, Lesen Modbus-Frame
                            byte[] d = WriteReadBuffer(TCP_MBSendPara, ref Laenge, MyConst.NO_FUNC);

                            cParameterScanTexte tempPara = new cParameterScanTexte();
                            tempPara.Wert = LibFu.TwoByteTo_uShort(d[3], d[4]);
                            tempPara.ScanText = Unicode2bytesToString(5, Laenge + 5 - 2 - 2, d);

                            PL.ParamSatzDaten[ZielZone].ScanTexte.Add(tempPara);
                        }
                    }
                }
            }
            catch (UserCancelExeption eU)
            {
                throw (eU);
            }
            catch (Exception x)
            {
                throw new Exception(LocRM.GetString("StrFehlerBeiParamSchreiben") + "\n" + x.Message);
            }
        }

        /*
        ==========================================================================
        || Name: LizenzSchreiben                                               ||
        || Parameter: Re Reglerdatensatz                                         ||
        ||            Lizenz Freischaltcode                                      ||
        ||            ZurückWert Rückwert des Reglers                            ||
        || Beschreibung: Sendet den Freischaltcode an den Regler                 ||
        ==========================================================================
        */
        public void LizenzSchreiben(string Lizenz, cRegler Re, ref Int16 ZurückWert)
        {
            // ZurückWert starts at 1, with bit 0 set, which this method treats as failure, so an
            // error before any reply leaves it marked as failed.
            ZurückWert = 1;
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();

            //Vorbelegungen
            TCP_MBSendPara.ID = 108;
            // 14 counts the unit, function, two address bytes, two count bytes and the 8 code
            // bytes.
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 14;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_105_WRITE_SERVICE;
            TCP_MBSendPara.StartAdresse = MyConst.SERVICE_FKT_FREIGABECODE;
            TCP_MBSendPara.Anzahl_MB_ZusatzBytes = 8;

            try
            {
                //Bytearray mit den neuen Daten bereitstellen
                ErstelleByteArray(ref TCP_MBSendPara.b_DataC, Lizenz);

                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBufferLong(TCP_MBSendPara);

                // The status word comes from d[4..5], and bit 0 set means the code was not
                // accepted. Errors from ErstelleByteArray, from the transfer and from this check
                // are all wrapped with the localized licence-write message.
                ZurückWert = LibFu.TwoByteToInt(d[4], d[5]);

                if ((ZurückWert & 0x0001) == 1)
                    throw new Exception(LocRM.GetString("StrKonnteReglerNichtEntsperren"));
            }
            catch (Exception x)
            {
                throw (new Exception(LocRM.GetString("StrFehlerBeiLizenzSchreiben") + "\n" + x.Message));
            }
        }

        /*
        ==========================================================================
        || Name: WerkseinstellungSetzen                                        ||
        || Parameter: Re Reglerdatensatz                                         ||
        || Beschreibung: Loescht alle Reglerparameterinhalte auf Werkseinstellung||
        ||               (alle Prozessparameter werden geloescht)                ||
        ==========================================================================
        */
        public Boolean WerkseinstellungSetzen(cRegler Re)
        {
            // Sends the service function SERVICE_FKT_IEA with a fixed 8-byte pattern and reports
            // the outcome as a bool. Any failure, including cancellation, shows a message box and
            // returns false instead of throwing.
            TCP_ModbusSendeParameter TCP_MBSendPara = new TCP_ModbusSendeParameter();

            //Vorbelegungen
            TCP_MBSendPara.ID = 109;
            TCP_MBSendPara.Anzahl_TCP_MB_Bytes = 14;
            TCP_MBSendPara.Geräteadresse = Convert.ToByte(Re.Adresse);
            TCP_MBSendPara.Funktionscode = MyConst.MB_COMMAND_105_WRITE_SERVICE;
            TCP_MBSendPara.StartAdresse = MyConst.SERVICE_FKT_IEA;
            TCP_MBSendPara.b_DataC[0] = (byte)'I';
            TCP_MBSendPara.b_DataC[1] = (byte)'E';
            TCP_MBSendPara.b_DataC[2] = (byte)'A';
            TCP_MBSendPara.b_DataC[3] = 0x01;
            TCP_MBSendPara.b_DataC[4] = 0xFE;
            TCP_MBSendPara.b_DataC[5] = (byte)'I';
            TCP_MBSendPara.b_DataC[6] = (byte)'E';
            TCP_MBSendPara.b_DataC[7] = (byte)'A';
            TCP_MBSendPara.Anzahl_MB_ZusatzBytes = 8;

            try
            {
                //Schreiben Modbus-Frame, Lesen Modbus-Frame
                byte[] d = WriteReadBufferLong(TCP_MBSendPara);

                // Bit 0 of the status word at d[4..5] set means the controller refused the reset.
                if ((LibFu.TwoByteToInt(d[4], d[5]) & 0x0001) == 1)
                    throw new Exception(LocRM.GetString("StriKonnteReglerNichtAufWEZuruecksetzen"));

            }
            catch (Exception eS)
            {
                MessageBox.Show(eS.Message, LocRM.GetString("StrFehler"));
                return false;
            }

            return true;
        }

    }
}
