// Stand-in for the multi-zone temperature controller (a device), not the device's firmware. It holds
// one controller (type 2245, six zones) with its parameter list and a plain process model, and
// answers the Modbus requests that cTCPModbus and cSioModbus send: over Modbus TCP (MBAP header and
// PDU) and over Modbus RTU (PDU and CRC) on a serial line. The controller is not unlocked (status
// byte bit 0 clear) unless a caller constructs it so, and it refuses every unlock code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LibraryQuaveFen;

namespace Simulator
{
    /// <summary>
    /// Ein Eintrag der Parameterliste (Funktion 101) mit den Daten der Funktionen 102 und 103
    /// </summary>
    public class Parametereintrag
    {
        public UInt16 Adresse;
        public UInt16 Status;
        public byte Ebene;
        public string Name;
        public Int16 Exponent;
        public Int16 Min;
        public Int16 Max;
        public Int16 Vorgabe;
        // Vorgabe + Index * VorgabeSchritt (Index = Zone, bei Programmschritten der Schritt)
        public Int16 VorgabeSchritt;
        public Int16[] Vorgaben;        // Vorgabe je Zone, falls gesetzt
        public Int16 PosSondertext;
        public string Sondertext = "";
        public string[] ScanTexte;      // Text zum Wert Min + Index

        public Parametereintrag(UInt16 Adresse, UInt16 Status, byte Ebene, string Name, Int16 Min, Int16 Max, Int16 Vorgabe)
        {
            this.Adresse = Adresse;
            this.Status = Status;
            this.Ebene = Ebene;
            this.Name = Name;
            this.Min = Min;
            this.Max = Max;
            this.Vorgabe = Vorgabe;
        }
    }

    /// <summary>
    /// Der Regler: Parameterliste, Registerwerte, Prozessmodell und die Antworten auf die Modbus-Anfragen
    /// </summary>
    public class ReglerSimulator
    {
        public const UInt16 ReglerTyp = 2245;
        public const byte Zonenzahl = 6;
        public const byte AnzahlProgramme = 8;
        public const byte AnzahlSchritte = 8;

        // Register außerhalb der Parameterliste
        public const UInt16 ADR_PROZESSABBILD = 0xC000;     // Sammelstatus, dann je Zone Istwert, Stellgrad, Status, Strom
        public const UInt16 ADR_SOLLWERTE = 0x2000;         // Sollwert 1 je Zone (lesen)
        public const UInt16 ADR_EXPONENTEN = 0x1D00;        // Exponent je Zone (lesen)
        public const UInt16 ADR_SOLLWERT2_AKTIV = 0xCF15;   // 0/1 für den ganzen Regler
        public const UInt16 ADR_ALARM1_KONFIG = 0x3400;     // je Zone 0..9
        public const UInt16 ADR_ALARM2_KONFIG = 0x3500;     // je Zone 0..9
        public const UInt16 ADR_OPTIMIERUNG = 0x8800;       // je Zone 1 = Selbstoptimierung starten, 0 = beenden
        public const UInt16 ADR_ALARM_RESET = 0x9D00;       // je Zone, jeder Wert setzt die Alarme zurück
        public const UInt16 ADR_HEARTBEAT = 0xAA55;         // Funktion 3: Daten 0x55 0xAA

        // Parameter, mit denen das Prozessmodell rechnet
        public const UInt16 ADR_BETRIEBSSTUNDEN = 0x0103;
        public const UInt16 ADR_SOLLWERTGRENZE = 0x0102;
        public const UInt16 ADR_GRENZWERT1_FUNKTION = 0xCF02;
        public const UInt16 ADR_GRENZWERT1_ZONEN = 0xCF03;
        public const UInt16 ADR_GRENZWERT2_FUNKTION = 0xCF04;
        public const UInt16 ADR_STROMALARM = 0x0130;
        public const UInt16 ADR_SOLLWERT = 0x2100;
        public const UInt16 ADR_SOLLWERT2 = 0x2200;
        public const UInt16 ADR_ZONE_EIN = 0x8F00;
        public const UInt16 ADR_ZONENGRUPPE = 32000;
        public const UInt16 ADR_RAMPE = 0x1100;
        public const UInt16 ADR_GRENZWERT1 = 0x1200;
        public const UInt16 ADR_GRENZWERT2 = 0x1210;
        public const UInt16 ADR_FUEHLERTYP = 0x1300;
        public const UInt16 ADR_NENNSTROM = 0x1310;
        public const UInt16 ADR_PROGRAMMREGLER = 0xC300;

        // Erste Adresse der Programmreglerblöcke (Programm n ab 49924 + 30 * (n - 1))
        public const UInt16 ADR_PROGRAMM = 49924;

        // Messbereichsende der Fühlertypen J, K, Pt100
        private static readonly Int16[] FuehlerMax = { 700, 999, 400 };
        // Umgebungstemperatur in 1/10 Grad, der Istwert einer ausgeschalteten Zone läuft dorthin
        private const Int16 UMGEBUNG = 200;
        // Reads des Prozessabbilds, nach denen eine Selbstoptimierung endet
        private const int OPTIMIERUNG_DAUER = 40;

        private static readonly string[] AlarmTexte = { "Inaktiv", "Übertemperatur relativ", "Übertemperatur absolut",
            "Im Fenster", "Untertemperatur relativ", "Untertemperatur absolut", "Außerhalb Fenster",
            "Übertemperatur ohne Unterdrückung", "Strom Obergrenze", "Strom Untergrenze" };

        public readonly List<Parametereintrag> ParameterListe = new List<Parametereintrag>();
        // Jedes Register eines Parameters (Zonen und Programmreglerkopien) mit seinem Eintrag
        private readonly Dictionary<UInt16, Parametereintrag> ParameterVonAdresse = new Dictionary<UInt16, Parametereintrag>();
        private readonly Dictionary<UInt16, Int16> Werte = new Dictionary<UInt16, Int16>();

        // Prozessmodell je Zone
        private readonly Int16[] IstWert = new Int16[Zonenzahl];          // 1/10 Grad
        private readonly Int16[] StellGrad = new Int16[Zonenzahl];        // %
        private readonly UInt16[] AlarmBits = new UInt16[Zonenzahl];      // gespeicherte Alarme bis zum Rücksetzen
        private readonly int[] Optimierung = new int[Zonenzahl];          // verbleibende Reads, 0 = aus
        private readonly UInt16[] Alarm1Konfig = new UInt16[Zonenzahl];
        private readonly UInt16[] Alarm2Konfig = new UInt16[Zonenzahl];
        private Int16 Sollwert2Aktiv;

        private readonly object Sperre = new object();
        private readonly DateTime StartZeit = DateTime.Now;

        public byte Geraeteadresse;
        public bool Freigeschaltet { get; private set; }

        public ReglerSimulator(bool Freigeschaltet = false, byte Geraeteadresse = 1)
        {
            this.Freigeschaltet = Freigeschaltet;
            this.Geraeteadresse = Geraeteadresse;
            ErstelleParameterListe();
            Werkseinstellung();
        }

        /*
        ==========================================================================
        || Name: ErstelleParameterListe                                        ||
        || Beschreibung: Die Parameterliste des Reglers in Listenreihenfolge     ||
        ==========================================================================
        */
        private void ErstelleParameterListe()
        {
            const UInt16 KONF = ST_REGLER.ST_KONFPAR;
            Parametereintrag P;

            // Allgemein (Ebenen 1 und 11)
            P = Neu(0x0100, KONF | ST_REGLER.ST_TXTPAR, 1, "Betriebsart", 0, 2, 0);
            P.ScanTexte = new string[] { "Regeln", "Stellen", "Messen" };
            P = Neu(0x0101, KONF | ST_REGLER.ST_TXTPAR, 1, "Temperatureinheit", 0, 1, 0);
            P.ScanTexte = new string[] { "°C", "°F" };
            Neu(ADR_BETRIEBSSTUNDEN, KONF | ST_REGLER.ST_READ_ONLY, 1, "Betriebsstunden", 0, 32767, 1234);
            Neu(ADR_SOLLWERTGRENZE, KONF | ST_REGLER.ST_LDALL, 11, "Sollwertgrenze oben", 0, 999, 500);
            // Schnittstelle (12)
            P = Neu(0x0110, KONF | ST_REGLER.ST_TXTPAR, 12, "Baudrate", 0, 3, 1);
            P.ScanTexte = new string[] { "9600", "19200", "38400", "57600" };
            P = Neu(0x0111, KONF | ST_REGLER.ST_TXTPAR, 12, "Parität", 0, 2, 0);
            P.ScanTexte = new string[] { "Keine", "Gerade", "Ungerade" };
            // Grenzwert 1 (13), Grenzwert 2 (14)
            P = Neu(ADR_GRENZWERT1_FUNKTION, KONF | ST_REGLER.ST_TXTPAR, 13, "Grenzwert 1 Funktion", 0, 9, 1);
            P.ScanTexte = AlarmTexte;
            Neu(ADR_GRENZWERT1_ZONEN, KONF | ST_REGLER.ST_BIT_PARA, 13, "Grenzwert 1 Zonen", 0, (Int16)((1 << Zonenzahl) - 1), (Int16)((1 << Zonenzahl) - 1));
            P = Neu(ADR_GRENZWERT2_FUNKTION, KONF | ST_REGLER.ST_TXTPAR, 14, "Grenzwert 2 Funktion", 0, 9, 4);
            P.ScanTexte = AlarmTexte;
            // Stromalarm (15), Monitoring (16, 17), Uhr (18)
            P = Neu(ADR_STROMALARM, KONF | ST_REGLER.ST_TXTPAR, 15, "Stromalarm", 0, 1, 0);
            P.ScanTexte = new string[] { "Aus", "Ein" };
            Neu(0x0140, KONF, 16, "Monitoring 1 Intervall", 1, 60, 10);
            Neu(0x0150, KONF, 17, "Monitoring 2 Intervall", 1, 60, 30);
            Neu(0x0160, KONF, 18, "Uhr Stunde", 0, 23, 12);
            Neu(0x0161, KONF, 18, "Uhr Minute", 0, 59, 0);

            // Zone (Ebenen 2, 3 und 30)
            P = Neu(ADR_SOLLWERT, ST_REGLER.ST_ABHAENG, 2, "Sollwert", 0, 999, 200);
            P.VorgabeSchritt = 10;
            Neu(ADR_SOLLWERT2, ST_REGLER.ST_ABHAENG, 3, "Sollwert 2", 0, 999, 100);
            P = Neu(ADR_ZONE_EIN, ST_REGLER.ST_TXTPAR, 2, "Zone", 0, 1, 1);
            P.ScanTexte = new string[] { "Aus", "Ein" };
            P = Neu(ADR_ZONENGRUPPE, 0, 30, "Zonengruppe", 1, 4, 1);
            P.Vorgaben = new Int16[] { 1, 1, 1, 2, 2, 2 };
            // Regelparameter (31)
            P = Neu(0x1000, 0, 31, "Proportionalband", 10, 999, 50);
            P.Exponent = 1;
            Neu(0x1010, ST_REGLER.ST_ALLEGLEICH, 31, "Nachstellzeit", 0, 9999, 120);
            Neu(0x1020, ST_REGLER.ST_ALLEGLEICH, 31, "Vorhaltezeit", 0, 9999, 30);
            // Softstart (32)
            P = Neu(ADR_RAMPE, ST_REGLER.ST_TXTZAHL, 32, "Softstart Rampe", 0, 999, 0);
            P.PosSondertext = 0;
            P.Sondertext = "Aus";
            Neu(0x1110, 0, 32, "Softstart Haltezeit", 0, 99, 5);
            // Grenzwerte (33)
            Neu(ADR_GRENZWERT1, 0, 33, "Grenzwert 1", 0, 100, 20);
            Neu(ADR_GRENZWERT2, 0, 33, "Grenzwert 2", 0, 100, 50);
            // Sensor (34)
            P = Neu(ADR_FUEHLERTYP, ST_REGLER.ST_TXTPAR | ST_REGLER.ST_LDZONE, 34, "Fühlertyp", 0, 2, 0);
            P.ScanTexte = new string[] { "Fe-CuNi (J)", "NiCr-Ni (K)", "Pt100" };
            P = Neu(ADR_NENNSTROM, 0, 34, "Stromwandler Nennstrom", 0, 500, 52);
            P.Exponent = 1;

            // Programmregler (35), Programm (37), Programmschritt (36)
            P = Neu(ADR_PROGRAMMREGLER, KONF | ST_REGLER.ST_TXTPAR | ST_REGLER.ST_LDNEU, 35, "Programmregler", 0, 1, 1);
            P.ScanTexte = new string[] { "Aus", "Ein" };
            Neu(0xC301, KONF, 35, "Startprogramm", 1, AnzahlProgramme, 1);
            Neu(ADR_PROGRAMM, KONF, 37, "Starttemperatur", 0, 500, 20);
            Neu(ADR_PROGRAMM + 1, KONF, 37, "Wiederholungen", 0, 99, 0);
            P = Neu(ADR_PROGRAMM + 6, KONF, 36, "Zieltemperatur", 0, 500, 100);
            P.VorgabeSchritt = 40;
            P = Neu(ADR_PROGRAMM + 7, KONF | ST_REGLER.ST_TXTZAHL, 36, "Rampe", 0, 999, 0);
            P.PosSondertext = 0;
            P.Sondertext = "Sprung";
            Neu(ADR_PROGRAMM + 8, KONF, 36, "Haltezeit", 0, 9999, 10);

            foreach (Parametereintrag PL in ParameterListe)
            {
                foreach (UInt16 Adresse in Register(PL))
                    ParameterVonAdresse[Adresse] = PL;
            }
        }

        private Parametereintrag Neu(UInt16 Adresse, UInt16 Status, byte Ebene, string Name, Int16 Min, Int16 Max, Int16 Vorgabe)
        {
            Parametereintrag P = new Parametereintrag(Adresse, Status, Ebene, Name, Min, Max, Vorgabe);
            ParameterListe.Add(P);
            return P;
        }

        /*
        ==========================================================================
        || Name: Register                                                      ||
        || Beschreibung: Alle Register eines Listeneintrags mit ihrem Index:     ||
        ||   Zonenparameter Adresse + Zone; Programmparameter 49924..49927 in    ||
        ||   8 Programmblöcken zu 30; Schrittparameter 49930..49932 in 8 Blöcken ||
        ||   zu 30 mit 8 Schritten zu 3 (wie InitialisiereParameterListe)        ||
        ==========================================================================
        */
        private IEnumerable<UInt16> Register(Parametereintrag PL)
        {
            if ((PL.Status & ST_REGLER.ST_KONFPAR) == 0)
            {
                for (int Zone = 0; Zone < Zonenzahl; Zone++)
                    yield return (UInt16)(PL.Adresse + Zone);
            }
            else if (PL.Adresse >= ADR_PROGRAMM && PL.Adresse <= ADR_PROGRAMM + 3)
            {
                for (int Prog = 0; Prog < AnzahlProgramme; Prog++)
                    yield return (UInt16)(PL.Adresse + 30 * Prog);
            }
            else if (PL.Adresse >= ADR_PROGRAMM + 6 && PL.Adresse <= ADR_PROGRAMM + 8)
            {
                for (int Prog = 0; Prog < AnzahlProgramme; Prog++)
                    for (int Schritt = 0; Schritt < AnzahlSchritte; Schritt++)
                        yield return (UInt16)(PL.Adresse + 3 * Schritt + 30 * Prog);
            }
            else
                yield return PL.Adresse;
        }

        // Index eines Registers in seinem Eintrag: Zone, Schritt oder 0
        private int IndexVon(Parametereintrag PL, UInt16 Adresse)
        {
            if ((PL.Status & ST_REGLER.ST_KONFPAR) == 0)
                return Adresse - PL.Adresse;
            if (PL.Adresse >= ADR_PROGRAMM + 6 && PL.Adresse <= ADR_PROGRAMM + 8)
                return ((Adresse - PL.Adresse) % 30) / 3;
            return 0;
        }

        /*
        ==========================================================================
        || Name: Werkseinstellung                                              ||
        || Beschreibung: Alle Werte auf die Vorgaben, alle Zonen eingeschaltet   ||
        ||               und eingeschwungen, keine Alarme                        ||
        ==========================================================================
        */
        public void Werkseinstellung()
        {
            lock (Sperre)
            {
                Werte.Clear();
                foreach (Parametereintrag PL in ParameterListe)
                {
                    foreach (UInt16 Adresse in Register(PL))
                    {
                        int Index = IndexVon(PL, Adresse);
                        if (PL.Vorgaben != null)
                            Werte[Adresse] = PL.Vorgaben[Index];
                        else
                            Werte[Adresse] = (Int16)(PL.Vorgabe + Index * PL.VorgabeSchritt);
                    }
                }
                Sollwert2Aktiv = 0;
                for (int Zone = 0; Zone < Zonenzahl; Zone++)
                {
                    IstWert[Zone] = (Int16)(Werte[(UInt16)(ADR_SOLLWERT + Zone)] * 10);
                    StellGrad[Zone] = 20;
                    AlarmBits[Zone] = 0;
                    Optimierung[Zone] = 0;
                    Alarm1Konfig[Zone] = 1;
                    Alarm2Konfig[Zone] = 4;
                }
            }
        }

        //------------------------------------
        //    Werte und Grenzen
        //------------------------------------

        // Obere Grenze eines Registers; die Sollwerte hängen von Sollwertgrenze und Fühlertyp ab
        private Int16 GrenzeMax(Parametereintrag PL, UInt16 Adresse)
        {
            if (PL.Adresse == ADR_SOLLWERT || PL.Adresse == ADR_SOLLWERT2)
            {
                int Zone = Adresse - PL.Adresse;
                Int16 Fuehler = FuehlerMax[Werte[(UInt16)(ADR_FUEHLERTYP + Zone)]];
                return Math.Min(Werte[ADR_SOLLWERTGRENZE], Fuehler);
            }
            return PL.Max;
        }

        // Die Programmebenen sind nur bei eingeschaltetem Programmregler sichtbar
        private UInt16 DatenStatus(Parametereintrag PL)
        {
            if ((PL.Ebene == 36 || PL.Ebene == 37) && Werte[ADR_PROGRAMMREGLER] == 0)
                return PL.Status;
            return (UInt16)(PL.Status | ST_REGLER.ST_SICHTB);
        }

        private Int16 ParameterWert(UInt16 Adresse)
        {
            if (Adresse == ADR_BETRIEBSSTUNDEN)
                return (Int16)Math.Min(32767, Werte[Adresse] + (int)(DateTime.Now - StartZeit).TotalHours);
            return Werte[Adresse];
        }

        private UInt16 ZonenStatus(int Zone)
        {
            UInt16 Status = AlarmBits[Zone];
            if (Werte[(UInt16)(ADR_ZONE_EIN + Zone)] == 0)
                Status |= STATUSW.ZONE_AUS;
            if (Optimierung[Zone] > 0)
                Status |= STATUSW.OPT_AKTIV;
            if (Sollwert2Aktiv != 0)
                Status |= STATUSW.SP2_AKTIV;
            if (Werte[(UInt16)(ADR_ZONE_EIN + Zone)] != 0 && Werte[(UInt16)(ADR_RAMPE + Zone)] != 0 && IstWert[Zone] < ZielWert(Zone))
                Status |= STATUSW.RAMPE_AKTIV;
            return Status;
        }

        // Der Istwert (1/10 Grad), zu dem die Zone hinläuft
        private Int16 ZielWert(int Zone)
        {
            if (Werte[(UInt16)(ADR_ZONE_EIN + Zone)] == 0)
                return UMGEBUNG;
            if (Sollwert2Aktiv != 0)
                return (Int16)(Werte[(UInt16)(ADR_SOLLWERT2 + Zone)] * 10);
            return (Int16)(Werte[(UInt16)(ADR_SOLLWERT + Zone)] * 10);
        }

        /*
        ==========================================================================
        || Name: ProzessSchritt                                                 ||
        || Beschreibung: Ein Schritt des Prozessmodells (bei jedem Lesen des     ||
        ||   Prozessabbilds): der Istwert läuft zum Sollwert (Zone ein) oder zur ||
        ||   Umgebung (Zone aus), begrenzt durch die Softstart-Rampe; Alarme     ||
        ||   werden gesetzt und bleiben bis zum Alarm-Rücksetzen stehen          ||
        ==========================================================================
        */
        private void ProzessSchritt()
        {
            for (int Zone = 0; Zone < Zonenzahl; Zone++)
            {
                bool Ein = Werte[(UInt16)(ADR_ZONE_EIN + Zone)] != 0;
                int Soll = ZielWert(Zone);
                int Abweichung = Soll - IstWert[Zone];
                int Stufe = Abweichung / (Ein ? 5 : 10);
                if (Stufe == 0 && Abweichung != 0)
                    Stufe = Math.Sign(Abweichung);
                int Rampe = Werte[(UInt16)(ADR_RAMPE + Zone)];
                if (Ein && Rampe > 0 && Stufe > Rampe)
                    Stufe = Rampe;
                IstWert[Zone] = (Int16)(IstWert[Zone] + Stufe);

                if (Ein)
                    StellGrad[Zone] = (Int16)Math.Max(0, Math.Min(100, 20 + (Soll - IstWert[Zone]) / 5));
                else
                    StellGrad[Zone] = 0;

                if (Optimierung[Zone] > 0)
                    Optimierung[Zone]--;

                if (!Ein)
                    continue;

                // Grenzwerte: Abweichung Istwert - Sollwert gegen das Band der Zone
                int AlarmAbweichung = IstWert[Zone] - Soll;
                bool Unter;
                if ((Werte[ADR_GRENZWERT1_ZONEN] & (1 << Zone)) != 0
                    && AlarmBedingung(Werte[ADR_GRENZWERT1_FUNKTION], AlarmAbweichung, Werte[(UInt16)(ADR_GRENZWERT1 + Zone)] * 10, out Unter))
                {
                    AlarmBits[Zone] |= STATUSW.ALARM_1_AKTIV;
                    if (Unter)
                        AlarmBits[Zone] |= STATUSW.AL1_UNTERTEMPERATUR;
                }
                if (AlarmBedingung(Werte[ADR_GRENZWERT2_FUNKTION], AlarmAbweichung, Werte[(UInt16)(ADR_GRENZWERT2 + Zone)] * 10, out Unter))
                {
                    AlarmBits[Zone] |= STATUSW.ALARM_2_AKTIV;
                    if (Unter)
                        AlarmBits[Zone] |= STATUSW.AL2_UNTERTEMPERATUR;
                }
                // Stromalarm: geheizt wird, aber kein Strom fließt (Nennstrom 0)
                if (Werte[ADR_STROMALARM] != 0 && StellGrad[Zone] > 0 && Strom(Zone) == 0)
                    AlarmBits[Zone] |= STATUSW.AL_STROM_ZU_KLEIN;
            }
        }

        // Bedingung der Grenzwertfunktion (Alarmkonfiguration 0..9) für die Abweichung in 1/10 Grad
        private static bool AlarmBedingung(int Funktion, int Abweichung, int Band, out bool Unter)
        {
            Unter = Abweichung < 0;
            switch (Funktion)
            {
                case 1: case 2: case 7:
                    return Abweichung > Band;
                case 3:
                    return Math.Abs(Abweichung) <= Band;
                case 4: case 5:
                    return Abweichung < -Band;
                case 6:
                    return Math.Abs(Abweichung) > Band;
                default:
                    return false;
            }
        }

        // Strom in 1/10 A: Stellgrad mal Nennstrom
        private Int16 Strom(int Zone)
        {
            return (Int16)(StellGrad[Zone] * Werte[(UInt16)(ADR_NENNSTROM + Zone)] / 100);
        }

        /*
        ==========================================================================
        || Name: LeseRegister                                                  ||
        || Rückgibt: false für eine unbekannte Adresse                           ||
        ==========================================================================
        */
        private bool LeseRegister(UInt16 Adresse, out Int16 Wert)
        {
            Wert = 0;
            if (ParameterVonAdresse.ContainsKey(Adresse))
            {
                Wert = ParameterWert(Adresse);
                return true;
            }
            if (Adresse >= ADR_PROZESSABBILD && Adresse <= ADR_PROZESSABBILD + Zonenzahl * 4)
            {
                int k = Adresse - ADR_PROZESSABBILD;
                if (k == 0)
                {
                    // Sammelstatus: alle Zonenstatus verodert
                    UInt16 Sammel = 0;
                    for (int Zone = 0; Zone < Zonenzahl; Zone++)
                        Sammel |= ZonenStatus(Zone);
                    Wert = (Int16)Sammel;
                    return true;
                }
                int z = (k - 1) / 4;
                switch ((k - 1) % 4)
                {
                    case 0: Wert = IstWert[z]; break;
                    case 1: Wert = StellGrad[z]; break;
                    case 2: Wert = (Int16)ZonenStatus(z); break;
                    case 3: Wert = Strom(z); break;
                }
                return true;
            }
            if (Adresse >= ADR_SOLLWERTE && Adresse < ADR_SOLLWERTE + Zonenzahl)
            {
                Wert = Werte[(UInt16)(ADR_SOLLWERT + Adresse - ADR_SOLLWERTE)];
                return true;
            }
            if (Adresse >= ADR_EXPONENTEN && Adresse < ADR_EXPONENTEN + Zonenzahl)
            {
                Wert = ParameterVonAdresse[ADR_SOLLWERT].Exponent;
                return true;
            }
            if (Adresse == ADR_SOLLWERT2_AKTIV)
            {
                Wert = Sollwert2Aktiv;
                return true;
            }
            if (Adresse >= ADR_ALARM1_KONFIG && Adresse < ADR_ALARM1_KONFIG + Zonenzahl)
            {
                Wert = (Int16)Alarm1Konfig[Adresse - ADR_ALARM1_KONFIG];
                return true;
            }
            if (Adresse >= ADR_ALARM2_KONFIG && Adresse < ADR_ALARM2_KONFIG + Zonenzahl)
            {
                Wert = (Int16)Alarm2Konfig[Adresse - ADR_ALARM2_KONFIG];
                return true;
            }
            if (Adresse >= ADR_OPTIMIERUNG && Adresse < ADR_OPTIMIERUNG + Zonenzahl)
            {
                Wert = (Int16)(Optimierung[Adresse - ADR_OPTIMIERUNG] > 0 ? 1 : 0);
                return true;
            }
            if (Adresse >= ADR_ALARM_RESET && Adresse < ADR_ALARM_RESET + Zonenzahl)
            {
                Wert = 0;
                return true;
            }
            return false;
        }

        /*
        ==========================================================================
        || Name: SchreibeRegister                                              ||
        || Rückgibt: 0 oder den Modbus-Fehlercode (2 Adresse nicht beschreibbar, ||
        ||           3 Wert außerhalb der Grenzen)                               ||
        ==========================================================================
        */
        private byte SchreibeRegister(UInt16 Adresse, Int16 Wert)
        {
            Parametereintrag PL;
            if (ParameterVonAdresse.TryGetValue(Adresse, out PL))
            {
                if ((PL.Status & ST_REGLER.ST_READ_ONLY) != 0)
                    return 2;
                if (Wert < PL.Min || Wert > GrenzeMax(PL, Adresse))
                    return 3;
                Werte[Adresse] = Wert;
                // Neue Grenze oder neuer Fühler: Sollwerte darüber werden begrenzt
                if (PL.Adresse == ADR_SOLLWERTGRENZE || PL.Adresse == ADR_FUEHLERTYP)
                {
                    for (int Zone = 0; Zone < Zonenzahl; Zone++)
                    {
                        foreach (UInt16 Basis in new UInt16[] { ADR_SOLLWERT, ADR_SOLLWERT2 })
                        {
                            UInt16 SollAdresse = (UInt16)(Basis + Zone);
                            Int16 Max = GrenzeMax(ParameterVonAdresse[Basis], SollAdresse);
                            if (Werte[SollAdresse] > Max)
                                Werte[SollAdresse] = Max;
                        }
                    }
                }
                return 0;
            }
            if (Adresse == ADR_SOLLWERT2_AKTIV)
            {
                if (Wert < 0 || Wert > 1)
                    return 3;
                Sollwert2Aktiv = Wert;
                return 0;
            }
            if (Adresse >= ADR_ALARM1_KONFIG && Adresse < ADR_ALARM1_KONFIG + Zonenzahl)
            {
                if (Wert < 0 || Wert > 9)
                    return 3;
                Alarm1Konfig[Adresse - ADR_ALARM1_KONFIG] = (UInt16)Wert;
                return 0;
            }
            if (Adresse >= ADR_ALARM2_KONFIG && Adresse < ADR_ALARM2_KONFIG + Zonenzahl)
            {
                if (Wert < 0 || Wert > 9)
                    return 3;
                Alarm2Konfig[Adresse - ADR_ALARM2_KONFIG] = (UInt16)Wert;
                return 0;
            }
            if (Adresse >= ADR_OPTIMIERUNG && Adresse < ADR_OPTIMIERUNG + Zonenzahl)
            {
                if (Wert < 0 || Wert > 1)
                    return 3;
                Optimierung[Adresse - ADR_OPTIMIERUNG] = (Wert == 1) ? OPTIMIERUNG_DAUER : 0;
                return 0;
            }
            if (Adresse >= ADR_ALARM_RESET && Adresse < ADR_ALARM_RESET + Zonenzahl)
            {
                // Gespeicherte Alarme löschen; besteht die Bedingung weiter, kommen sie beim nächsten Schritt wieder
                AlarmBits[Adresse - ADR_ALARM_RESET] = 0;
                return 0;
            }
            return 2;
        }

        //------------------------------------
        //    Antworten
        //------------------------------------

        /*
        ==========================================================================
        || Name: Antwort                                                       ||
        || Parameter: pdu Anfrage [Geräteadresse][Funktion][...] ohne MBAP/CRC   ||
        || Rückgibt: Antwort [Geräteadresse][Funktion][...], null = keine Antwort||
        ||           (andere Geräteadresse oder zu kurze Anfrage)                ||
        ==========================================================================
        */
        public byte[] Antwort(byte[] pdu)
        {
            // A request to device address 0, which the Modbus serial-line standard treats as a
            // broadcast that every device carries out without replying, is dropped here without
            // being carried out unless Geraeteadresse is itself 0.
            if (pdu == null || pdu.Length < 6 || pdu[0] != Geraeteadresse)
                return null;

            byte Funktion = pdu[1];
            UInt16 Adresse = (UInt16)((pdu[2] << 8) | pdu[3]);
            UInt16 Zusatz = (UInt16)((pdu[4] << 8) | pdu[5]);

            lock (Sperre)
            {
                switch (Funktion)
                {
                    case MyConst.MB_COMMAND_003_READ_PARAM:
                        return LeseRegisterAntwort(Adresse, Zusatz);
                    case MyConst.MB_COMMAND_006_WRITE_PARAM:
                        {
                            byte Fehler = SchreibeRegister(Adresse, (Int16)Zusatz);
                            if (Fehler != 0)
                                return Ausnahme(Funktion, Fehler);
                            byte[] Echo = new byte[6];
                            Array.Copy(pdu, Echo, 6);
                            return Echo;
                        }
                    case MyConst.MB_COMMAND_100_READ_CONFIG:
                        return Konfiguration();
                    case MyConst.MB_COMMAND_101_READ_PLISTE:
                        return ListenEintrag(Adresse);
                    case MyConst.MB_COMMAND_102_READ_PARAM:
                        return ParameterDaten(Adresse, Zusatz);
                    case MyConst.MB_COMMAND_103_READ_TEXT:
                        return ScanText(Adresse, (Int16)Zusatz);
                    case MyConst.MB_COMMAND_105_WRITE_SERVICE:
                        return Service(pdu, Adresse);
                    default:
                        return Ausnahme(Funktion, 1);
                }
            }
        }

        private byte[] Ausnahme(byte Funktion, byte Code)
        {
            return new byte[] { Geraeteadresse, (byte)(Funktion | 0x80), Code };
        }

        // [Geräteadresse][Funktion][Bytezähler][Daten]
        private byte[] DatenAntwort(byte Funktion, List<byte> Daten)
        {
            byte[] d = new byte[3 + Daten.Count];
            d[0] = Geraeteadresse;
            d[1] = Funktion;
            d[2] = (byte)Daten.Count;
            Daten.CopyTo(d, 3);
            return d;
        }

        private static void Wort(List<byte> Daten, int Wert)
        {
            Daten.Add((byte)((Wert >> 8) & 0xFF));
            Daten.Add((byte)(Wert & 0xFF));
        }

        // Text als UTF-16, höherwertiges Byte zuerst
        private static void Text(List<byte> Daten, string Text)
        {
            Daten.AddRange(Encoding.BigEndianUnicode.GetBytes(Text));
        }

        // Text als ASCII auf Laenge Zeichen mit Leerzeichen aufgefüllt
        private static void AsciiText(List<byte> Daten, string Text, int Laenge)
        {
            Daten.AddRange(Encoding.ASCII.GetBytes(Text.PadRight(Laenge).Substring(0, Laenge)));
        }

        // Funktion 3: Anzahl Register ab Adresse; das Prozessabbild macht zuvor einen Schritt
        private byte[] LeseRegisterAntwort(UInt16 Adresse, UInt16 Anzahl)
        {
            List<byte> Daten = new List<byte>();
            if (Adresse == ADR_HEARTBEAT)
            {
                Daten.Add(0x55);
                Daten.Add(0xAA);
                return DatenAntwort(MyConst.MB_COMMAND_003_READ_PARAM, Daten);
            }
            if (Anzahl < 1 || Anzahl > 125)
                return Ausnahme(MyConst.MB_COMMAND_003_READ_PARAM, 3);
            if (Adresse >= ADR_PROZESSABBILD && Adresse <= ADR_PROZESSABBILD + Zonenzahl * 4)
                ProzessSchritt();
            for (int i = 0; i < Anzahl; i++)
            {
                Int16 Wert;
                if (!LeseRegister((UInt16)(Adresse + i), out Wert))
                    return Ausnahme(MyConst.MB_COMMAND_003_READ_PARAM, 2);
                Wort(Daten, Wert);
            }
            return DatenAntwort(MyConst.MB_COMMAND_003_READ_PARAM, Daten);
        }

        // Funktion 100: 66 Datenbytes, Aufbau wie LadeReglerKonfiguration
        private byte[] Konfiguration()
        {
            List<byte> Daten = new List<byte>();
            Wort(Daten, ReglerTyp);                                 // [3,4] Typ
            Daten.Add((byte)(Freigeschaltet ? 0x01 : 0x00));       // [5] Statusbyte, Bit 0 = freigeschaltet
            Daten.Add(Zonenzahl);                                   // [6] Zonenzahl
            Daten.AddRange(new byte[] { 0x22, 0x45, 0x06, 0x19, 0x03, 0x27 });  // [7..12] Identnummer
            Wort(Daten, 0);                                         // [13,14] nicht gelesen
            Wort(Daten, 3);                                         // [15,16] Kompatibilitätsindex
            Wort(Daten, 2110);                                      // [17,18] Softwareversion
            Wort(Daten, 101);                                       // [19,20] Sprachversion
            Wort(Daten, 0x0156);                                    // [21..24] Seriennummer 22450123
            Wort(Daten, 0x8FCB);
            AsciiText(Daten, "2245 6 Zonen", 16);                   // [25..40] Geräteinformation
            AsciiText(Daten, "RS485 TCP", 16);                      // [41..56] Erweiterungsinformation
            Daten.Add(AnzahlProgramme);                             // [57]
            Daten.Add(AnzahlSchritte);                              // [58]
            for (int i = 0; i < 5; i++)                             // [59..68] Reserve
                Wort(Daten, 0);
            return DatenAntwort(MyConst.MB_COMMAND_100_READ_CONFIG, Daten);
        }

        // Funktion 101: [Adresse][Status][Ebene][0][Name]; nach dem letzten Eintrag ein leerer Name
        private byte[] ListenEintrag(UInt16 Index)
        {
            List<byte> Daten = new List<byte>();
            if (Index < ParameterListe.Count)
            {
                Parametereintrag PL = ParameterListe[Index];
                Wort(Daten, PL.Adresse);
                Wort(Daten, PL.Status);
                Daten.Add(PL.Ebene);
                Daten.Add(0);
                Text(Daten, PL.Name);
            }
            else
            {
                Wort(Daten, 0);
                Wort(Daten, 0);
                Daten.Add(0);
                Daten.Add(0);
            }
            return DatenAntwort(MyConst.MB_COMMAND_101_READ_PLISTE, Daten);
        }

        // Funktion 102: Langform [Status][Wert][Exponent][Min][Max] (+ [Position][Sondertext] bei
        // ST_TXTZAHL), Kurzform (Zusatz 0) [Status][Wert]
        private byte[] ParameterDaten(UInt16 Adresse, UInt16 Zusatz)
        {
            Parametereintrag PL;
            if (!ParameterVonAdresse.TryGetValue(Adresse, out PL))
                return Ausnahme(MyConst.MB_COMMAND_102_READ_PARAM, 2);

            List<byte> Daten = new List<byte>();
            Wort(Daten, DatenStatus(PL));
            Wort(Daten, ParameterWert(Adresse));
            if (Zusatz != 0)
            {
                Wort(Daten, PL.Exponent);
                Wort(Daten, PL.Min);
                Wort(Daten, GrenzeMax(PL, Adresse));
                if ((PL.Status & ST_REGLER.ST_TXTZAHL) != 0)
                {
                    Wort(Daten, PL.PosSondertext);
                    Text(Daten, PL.Sondertext);
                }
            }
            return DatenAntwort(MyConst.MB_COMMAND_102_READ_PARAM, Daten);
        }

        // Funktion 103: [Wert][Text] zum Wert eines Textparameters
        private byte[] ScanText(UInt16 Adresse, Int16 Wert)
        {
            Parametereintrag PL;
            if (!ParameterVonAdresse.TryGetValue(Adresse, out PL) || PL.ScanTexte == null)
                return Ausnahme(MyConst.MB_COMMAND_103_READ_TEXT, 2);
            if (Wert < PL.Min || Wert - PL.Min >= PL.ScanTexte.Length)
                return Ausnahme(MyConst.MB_COMMAND_103_READ_TEXT, 3);

            List<byte> Daten = new List<byte>();
            Wort(Daten, Wert);
            Text(Daten, PL.ScanTexte[Wert - PL.Min]);
            return DatenAntwort(MyConst.MB_COMMAND_103_READ_TEXT, Daten);
        }

        // Funktion 105: [Geräteadresse][105][Service Hi][Service Lo][Ergebnis Hi][Ergebnis Lo];
        // Ergebnis Bit 0 gesetzt = abgelehnt
        private byte[] Service(byte[] pdu, UInt16 ServiceNummer)
        {
            UInt16 Ergebnis;
            if (ServiceNummer == MyConst.SERVICE_FKT_FREIGABECODE)
            {
                // Dieser Regler lehnt jeden Freischaltcode ab
                Ergebnis = 1;
            }
            else if (ServiceNummer == MyConst.SERVICE_FKT_IEA)
            {
                byte[] Schluessel = { (byte)'I', (byte)'E', (byte)'A', 0x01, 0xFE, (byte)'I', (byte)'E', (byte)'A' };
                Ergebnis = 0;
                if (pdu.Length < 14)
                    Ergebnis = 1;
                else
                {
                    for (int i = 0; i < 8; i++)
                        if (pdu[6 + i] != Schluessel[i])
                            Ergebnis = 1;
                }
                if (Ergebnis == 0)
                    Werkseinstellung();
            }
            else
                return Ausnahme(MyConst.MB_COMMAND_105_WRITE_SERVICE, 2);

            return new byte[] { Geraeteadresse, MyConst.MB_COMMAND_105_WRITE_SERVICE, pdu[2], pdu[3], (byte)(Ergebnis >> 8), (byte)Ergebnis };
        }

        //------------------------------------
        //    Modbus TCP
        //------------------------------------

        /*
        ==========================================================================
        || Name: StarteTcp                                                     ||
        || Parameter: port TCP-Port auf 127.0.0.1 (0 = freier Port)              ||
        || Rückgibt: den belegten Port                                          ||
        || Beschreibung: Lauscht im Hintergrund; je Verbindung ein Thread.      ||
        ||   Anfrage: MBAP (ID 2, Protokoll 2, Länge 2) + PDU der Länge;         ||
        ||   Antwort: dieselbe ID und dasselbe Protokoll, Länge = PDU-Länge      ||
        ==========================================================================
        */
        public int StarteTcp(int port)
        {
            Listener = new TcpListener(IPAddress.Loopback, port);
            Listener.Start();
            Thread t = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient Client = Listener.AcceptTcpClient();
                        lock (Verbindungen) Verbindungen.Add(Client);
                        Thread v = new Thread(() => BedieneTcp(Client));
                        v.IsBackground = true;
                        v.Start();
                    }
                }
                catch (SocketException)
                {
                }
            });
            t.IsBackground = true;
            t.Start();
            return ((IPEndPoint)Listener.LocalEndpoint).Port;
        }

        private TcpListener Listener;
        private readonly List<TcpClient> Verbindungen = new List<TcpClient>();

        /// <summary>Beendet das Lauschen und trennt alle TCP-Verbindungen (Port wird frei).</summary>
        public void StoppeTcp()
        {
            if (Listener != null)
                Listener.Stop();
            lock (Verbindungen)
            {
                foreach (TcpClient c in Verbindungen)
                    c.Close();
                Verbindungen.Clear();
            }
        }

        private void BedieneTcp(TcpClient Client)
        {
            Console.Error.WriteLine("ReglerSimulator: TCP-Verbindung von " + Client.Client.RemoteEndPoint);
            try
            {
                Client.NoDelay = true;
                NetworkStream Datenstrom = Client.GetStream();
                byte[] Kopf = new byte[6];
                while (LeseGenau(Datenstrom, Kopf, 6))
                {
                    int Laenge = (Kopf[4] << 8) | Kopf[5];
                    byte[] pdu = new byte[Laenge];
                    if (!LeseGenau(Datenstrom, pdu, Laenge))
                        break;
                    byte[] a = Antwort(pdu);
                    if (a == null)
                        continue;
                    byte[] Rahmen = new byte[6 + a.Length];
                    Array.Copy(Kopf, Rahmen, 4);
                    Rahmen[4] = (byte)(a.Length >> 8);
                    Rahmen[5] = (byte)a.Length;
                    Array.Copy(a, 0, Rahmen, 6, a.Length);
                    Datenstrom.Write(Rahmen, 0, Rahmen.Length);
                }
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                Client.Close();
            }
            Console.Error.WriteLine("ReglerSimulator: TCP-Verbindung beendet");
        }

        private static bool LeseGenau(Stream Datenstrom, byte[] Puffer, int Anzahl)
        {
            int Gelesen = 0;
            while (Gelesen < Anzahl)
            {
                int n = Datenstrom.Read(Puffer, Gelesen, Anzahl - Gelesen);
                if (n <= 0)
                    return false;
                Gelesen += n;
            }
            return true;
        }

        //------------------------------------
        //    Modbus RTU
        //------------------------------------

        /*
        ==========================================================================
        || Name: Crc16                                                         ||
        || Beschreibung: Modbus-CRC (Start 0xFFFF, Polynom 0xA001 gespiegelt)    ||
        ||               über die ersten Laenge Bytes; im Rahmen Low-Byte zuerst ||
        ==========================================================================
        */
        public static UInt16 Crc16(byte[] Daten, int Laenge)
        {
            UInt16 Crc = 0xFFFF;
            for (int i = 0; i < Laenge; i++)
            {
                Crc ^= Daten[i];
                for (int j = 0; j < 8; j++)
                {
                    if ((Crc & 0x0001) != 0)
                        Crc = (UInt16)((Crc >> 1) ^ 0xA001);
                    else
                        Crc = (UInt16)(Crc >> 1);
                }
            }
            return Crc;
        }

        /*
        ==========================================================================
        || Name: StarteRtu                                                     ||
        || Parameter: ein, aus getrennte, ungepufferte Ströme der Leitung        ||
        || Rückgibt: den Thread, der endet, wenn ein zu Ende ist                 ||
        || Beschreibung: Anfrage 8 Bytes [Adr][Fkt][Adr Hi][Adr Lo][Wert Hi]    ||
        ||   [Wert Lo][CRC Lo][CRC Hi], Funktion 105 16 Bytes (8 Datenbytes vor  ||
        ||   dem CRC). Falscher CRC: keine Antwort. Eine Pause von mehr als 50 ms||
        ||   beendet einen unvollständigen Rahmen. Antwort = PDU + CRC           ||
        ==========================================================================
        */
        public Thread StarteRtu(Stream ein, Stream aus)
        {
            Thread t = new Thread(() => BedieneRtu(ein, aus));
            t.IsBackground = true;
            t.Start();
            return t;
        }

        private void BedieneRtu(Stream ein, Stream aus)
        {
            List<byte> Puffer = new List<byte>();
            byte[] Block = new byte[256];
            DateTime LetzterEmpfang = DateTime.MinValue;
            try
            {
                while (true)
                {
                    int n = ein.Read(Block, 0, Block.Length);
                    if (n <= 0)
                        break;
                    DateTime Jetzt = DateTime.UtcNow;
                    // Only a pause of more than 50 ms starts a new frame here, whereas Modbus RTU
                    // separates frames by a silence of 3.5 character times and treats a gap of
                    // more than 1.5 character times inside a frame as an error. Shorter gaps
                    // between bytes are therefore taken as part of the same frame.
                    if ((Jetzt - LetzterEmpfang).TotalMilliseconds > 50)
                        Puffer.Clear();
                    LetzterEmpfang = Jetzt;
                    for (int i = 0; i < n; i++)
                        Puffer.Add(Block[i]);

                    while (Puffer.Count >= 2)
                    {
                        int Laenge = (Puffer[1] == MyConst.MB_COMMAND_105_WRITE_SERVICE) ? 16 : 8;
                        if (Puffer.Count < Laenge)
                            break;
                        byte[] Rahmen = Puffer.GetRange(0, Laenge).ToArray();
                        UInt16 Crc = Crc16(Rahmen, Laenge - 2);
                        if (Rahmen[Laenge - 2] != (byte)Crc || Rahmen[Laenge - 1] != (byte)(Crc >> 8))
                        {
                            // kein gültiger Rahmen ab hier: ein Byte weiter suchen
                            Puffer.RemoveAt(0);
                            continue;
                        }
                        Puffer.RemoveRange(0, Laenge);

                        byte[] pdu = new byte[Laenge - 2];
                        Array.Copy(Rahmen, pdu, Laenge - 2);
                        byte[] a = Antwort(pdu);
                        if (a == null)
                            continue;
                        byte[] Ausgabe = new byte[a.Length + 2];
                        Array.Copy(a, Ausgabe, a.Length);
                        UInt16 CrcA = Crc16(a, a.Length);
                        Ausgabe[a.Length] = (byte)CrcA;
                        Ausgabe[a.Length + 1] = (byte)(CrcA >> 8);
                        aus.Write(Ausgabe, 0, Ausgabe.Length);
                        aus.Flush();
                    }
                }
            }
            catch (IOException)
            {
            }
            Console.Error.WriteLine("ReglerSimulator: RTU-Leitung beendet");
        }
    }
}
