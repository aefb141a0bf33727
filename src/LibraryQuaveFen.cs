/*
 * Shared definitions for talking to the controller: big-endian byte helpers, Modbus function and
 * service numbers, and status-bit masks for parameters, zones and tree levels. It also holds the
 * grid column order, the exceptions for cancel and communication errors, and the job type
 * BW_Object with its BW_AKTION code, which the main window queues for its background worker. The
 * flag classes hold plain masks that are tested with (value & mask) == mask.
 */
using System;
using System.Drawing;

namespace LibraryQuaveFen
{
    /// <summary>
    /// Byte helpers of the controller protocol; all values are big-endian (high byte first).
    /// </summary>
    public class MyLib
    {
        public byte HIGH_BYTE(int Wert)
        {
            // Only bits 8..15 are kept. Example: 0x1234 gives 0x12, and -2 gives 0xFF.
            return (byte)((Wert >> 8) & 0xFF);
        }

        public byte LOW_BYTE(int Wert)
        {
            // Example: 0x1234 gives 0x34.
            return (byte)(Wert & 0xFF);
        }

        public Int16 TwoByteToInt(byte Hi, byte Lo)
        {
            // The bytes are widened to int before the shift, and the cast then reads bit 15 as the
            // sign. Example: 0xFF, 0xFE gives -2.
            return (Int16)((Hi << 8) | Lo);
        }

        public UInt16 TwoByteTo_uShort(byte Hi, byte Lo)
        {
            // The same bytes read unsigned: 0xFF, 0xFE gives 65534.
            return (UInt16)((Hi << 8) | Lo);
        }

        public UInt32 FourByteTo_uLong(byte b0, byte b1, byte b2, byte b3)
        {
            // b0 is the most significant byte. Example: 0x01, 0x02, 0x03, 0x04 gives 0x01020304.
            return ((UInt32)b0 << 24) | ((UInt32)b1 << 16) | ((UInt32)b2 << 8) | b3;
        }
    }

    /// <summary>
    /// Modbus-Funktionscodes und Servicenummern des Reglers
    /// </summary>
    public static class MyConst
    {
        public const byte MB_COMMAND_003_READ_PARAM = 3;
        public const byte MB_COMMAND_006_WRITE_PARAM = 6;
        public const byte MB_COMMAND_100_READ_CONFIG = 100;
        public const byte MB_COMMAND_101_READ_PLISTE = 101;
        public const byte MB_COMMAND_102_READ_PARAM = 102;
        public const byte MB_COMMAND_103_READ_TEXT = 103;
        public const byte MB_COMMAND_105_WRITE_SERVICE = 105;

        public const int NO_FUNC = 0;       //Rückmeldelänge aus dem Bytezähler
        public const int SHORTFORM = 1;     //Kurzform der Rückmeldung

        //Servicenummern (Startadresse der Funktion 105)
        public const UInt16 SERVICE_FKT_FREIGABECODE = 1;
        public const UInt16 SERVICE_FKT_IEA = 2;    //Werkseinstellung
    }

    /// <summary>
    /// Statusbits eines Parameters (Parameterliste und Datensatz)
    /// </summary>
    public static class ST_REGLER
    {
        /// <summary>
        /// Masking with 0 always yields 0, so the test (status &amp; ST_EGAL) == ST_EGAL holds for
        /// every parameter.
        /// </summary>
        public const UInt16 ST_EGAL = 0x0000;       //alle Parameter (Vergleich auf Gleichheit)
        public const UInt16 ST_KONFPAR = 0x0001;    //allgemeiner Parameter
        public const UInt16 ST_ALLEGLEICH = 0x0002; //Exponent, Grenzen und Text in allen Zonen gleich
        public const UInt16 ST_TXTZAHL = 0x0004;    //Zahl mit Sondertext
        /// <summary>
        /// Form1 checks ST_TXTPAR before ST_BIT_PARA, so a status with both bits set is shown as a
        /// text list.
        /// </summary>
        public const UInt16 ST_TXTPAR = 0x0008;     //Textparameter (Scantexte)
        public const UInt16 ST_BIT_PARA = 0x0010;   //Bitparameter, ein Bit je Zone
        /// <summary>
        /// When set, Form1 disables the editors and hides the Enter button.
        /// </summary>
        public const UInt16 ST_READ_ONLY = 0x0020;
        public const UInt16 ST_SICHTB = 0x0040;     //sichtbar
        public const UInt16 ST_ABHAENG = 0x0080;    //abhängiger Parameter
        public const UInt16 ST_LDNEU = 0x0100;      //nach Schreiben Konfiguration und alles neu laden
        public const UInt16 ST_LDALL = 0x0200;      //nach Schreiben abhängige Daten neu laden
        public const UInt16 ST_LDZONE = 0x0400;     //nach Schreiben Zone neu laden
    }

    /// <summary>
    /// Bits des Zonenstatusworts
    /// </summary>
    public static class STATUSW
    {
        /// <summary>
        /// Each flag is one bit, so a zone status word can carry several at once.
        /// </summary>
        public const UInt16 ZONE_AUS = 0x0001;
        public const UInt16 OPT_AKTIV = 0x0002;
        public const UInt16 OPT_ERROR = 0x0004;
        public const UInt16 SP2_AKTIV = 0x0008;
        public const UInt16 RAMPE_AKTIV = 0x0010;
        public const UInt16 FUEHLER_FEHLER = 0x0020;
        public const UInt16 SYSTEMFEHLER = 0x0040;
        public const UInt16 ALARM_1_AKTIV = 0x0080;
        public const UInt16 AL1_UNTERTEMPERATUR = 0x0100;
        public const UInt16 ALARM_2_AKTIV = 0x0200;
        public const UInt16 AL2_UNTERTEMPERATUR = 0x0400;
        public const UInt16 AL_STROM_ZU_KLEIN = 0x0800;
        public const UInt16 DURCHLEGIERUNG = 0x1000;
        public const UInt16 EXP_AKTIV = 0x2000;
    }

    /// <summary>
    /// Ebenen des Baums, ein Bit je Ebene (cRegler.EbenenStatus)
    /// </summary>
    public static class EBENE
    {
        /// <summary>
        /// Each level takes one bit of a 16-bit word, up to ProgrammreglerSchritt in the top bit
        /// 0x8000.
        /// </summary>
        public const UInt16 Allgemein = 0x0001;
        public const UInt16 Zone = 0x0002;
        public const UInt16 Schnittstelle = 0x0004;
        public const UInt16 Uhr = 0x0008;
        public const UInt16 Alarm1 = 0x0010;
        public const UInt16 Alarm2 = 0x0020;
        public const UInt16 StromAlarm = 0x0040;
        public const UInt16 Monitoring1 = 0x0080;
        public const UInt16 Monitoring2 = 0x0100;
        public const UInt16 Regelparameter = 0x0200;
        public const UInt16 Softstart = 0x0400;
        public const UInt16 Alarmwerte = 0x0800;
        public const UInt16 Sensor = 0x1000;
        public const UInt16 Programmregler = 0x2000;
        public const UInt16 Programm = 0x4000;
        public const UInt16 ProgrammreglerSchritt = 0x8000;
    }

    /// <summary>
    /// Spalten von dataGridViewRegler
    /// </summary>
    public enum DG_KONF
    {
        /// <summary>
        /// The order gives the column indexes that Form1 casts to int, so Min is column 2 and
        /// ZahlenWert column 6. Reordering changes which cells are read.
        /// </summary>
        Name, Wert, Min, Max, Zone, Index, ZahlenWert, Exp, Status
    }

    public static class PAN
    {
        /// <summary>
        /// Used as the idle colour of the Enter button and of the online display.
        /// </summary>
        public static readonly Color Blau = Color.FromArgb(51, 130, 179);
    }

    /// <summary>
    /// Knoten des Baums: Schlüssel, Textschlüssel und Ebene
    /// </summary>
    public class sAktNodes
    {
        public string Type { get; set; }
        /// <summary>
        /// Only Type can change after construction.
        /// </summary>
        public string NodeText { get; private set; }
        public UInt16 EbeneAkt { get; private set; }

        public sAktNodes(string Type, string NodeText, UInt16 Ebene)
        {
            this.Type = Type;
            this.NodeText = NodeText;
            this.EbeneAkt = Ebene;
        }
    }

    /// <summary>
    /// Freigabestufe der Eingabe; ab ST1 (Normal) ist die Eingabe erlaubt, ST0 sperrt alles
    /// </summary>
    public enum FREIGABE_ST
    {
        ST0 = 0,
        ST1 = 1,
        ST2 = 2,
        ST3 = 3
    }

    public class UserCancelExeption : Exception
    {
        /// <summary>
        /// The message is fixed; callers tell this case apart from communication errors by its
        /// type.
        /// </summary>
        public UserCancelExeption() : base("Cancelled by user") { }
    }

    public class ControllerDisabledException : Exception
    {
        public ControllerDisabledException() : base("Modbus TCP disabled") { }
    }

    public class NoComExeption : Exception
    {
        /// <summary>
        /// Carries the caller's message unchanged.
        /// </summary>
        public NoComExeption(string Meldung) : base(Meldung) { }
    }

    /// <summary>
    /// Aufträge des Backgroundworkers
    /// </summary>
    public enum BW_AKTION
    {
        /// <summary>
        /// Job codes carried in BW_Object.Aktion. The main window queues them and starts them one
        /// at a time.
        /// </summary>
        BW_KEINE_AKTION,
        BW_ZONENKONFIG_LADEN,
        BW_ALLE_PARAMETER_LESEN,
        BW_ABHAENGIGE_DATEN_NEU,
        BW_PARAMETERWERT_LESEN,
        BW_1_ZONENWERT_LESEN,
        BW_ALLE_PARAMETER_SCHREIBEN,
        BW_KONFIG_LADEN,
        BW_ZYKLISCH,
        BW_TCP_OPEN,
        BW_PROZESSWERT_UEBERTRAGEN,
        BW_DATEN_UEBERSICHT_INIT,
        BW_PARAMETERWERT_UEBERTRAGEN,
        BW_ZONE_KOPIEREN,
        BW_ALLE_ZONEN_KOPIEREN,
        BW_DEZENTRALE_DATEN_SCHREIBEN,
        BW_LIZENZ_SCHREIBEN,
        BW_WERKSEINSTELLUNG_SETZEN
    }

    /// <summary>
    /// Auftrag an den Backgroundworker; Value wird per ref als Ergebnis zurückgegeben
    /// </summary>
    public class BW_Object
    {
        public BW_AKTION Aktion;
        public Int16 Value;
        public UInt16 ModbusAdr;
        public UInt16 ParameterStatus;
        public string Code;
        public Int16 Zone;
        /// <summary>
        /// Starts at 0 for every new job.
        /// </summary>
        public int Status;

        /// <summary>
        /// Only Aktion is required; parameters that are not given stay 0 or null.
        /// </summary>
        public BW_Object(BW_AKTION Aktion, Int16 Value = 0, UInt16 ModbusAdr = 0, UInt16 ParameterStatus = 0, string Code = null, Int16 Zone = 0)
        {
            this.Aktion = Aktion;
            this.Value = Value;
            this.ModbusAdr = ModbusAdr;
            this.ParameterStatus = ParameterStatus;
            this.Code = Code;
            this.Zone = Zone;
            this.Status = 0;
        }
    }
}
