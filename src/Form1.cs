/*
 * Provides the main window that holds one controller configuration in Regler, fills it from an XML
 * file or from a device reached over serial or TCP Modbus, shows it in a tree and a grid, and
 * turns it into a plain-text report for printing. The constructor picks the UI culture and creates
 * the shared objects. Form1_Load then loads the embedded fonts, reads the stored settings and
 * starts the timers, including a delayed start for the background worker. The worker takes
 * BW_Object jobs from SioQueue. LocRM is only created at the end of Form1_Load, so the report
 * builder and the file-open handler need the load to have run first. On closing, the form cancels
 * the worker, saves the settings and pumps messages until the worker has stopped.
 */
using ModbusTCP;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;

using LibraryQuaveFen;
using System.Xml.Serialization;
using System.Windows.Forms.DataVisualization.Charting;
using System.Security.Cryptography;
using System.Security.AccessControl;

namespace QuaveFen
{
    public partial class Form1 : Form
    {

        #region Globale Variablen, Objekte, Datenfelder
        
        //Fonts================================================================================================================
        public FontFamily ff_Share_Bold;
        /// <summary>
        /// Filled by loadfont from privateFontCollection; Form1_Load then uses this family to set
        /// the fonts of the grid, list box, buttons, label and text box.
        /// </summary>
        public FontFamily ff_Babel_Sans;
        //die Sammlung muss leben, solange ihre Fonts benutzt werden
        PrivateFontCollection privateFontCollection;

        //Regler und Zonen=====================================================================================================
        //Vollständige Konfiguration des Reglers, entweder angelegt oder aus XML file eingelesen
        public cRegler Regler;
        //Konfiguration des am seriellen Port angeschlossenen Reglers
        public cRegler ReglerAktAngeschlossen;
        //Alle Texte die zu den Zonen (=Achs) angelegt werden können, unabhängig ob vorhanden oder nicht
       public cZonenTexte ZonenTexte;
        //alle vorkommenden Zonennamen in Key-Form
        public List<cZone> Zonenliste;
        //Handling der Sollwert2
        public bool Sollwert2Aktiv;

        
        public LibraryQuaveFen.MyLib LibFu;


        //Object SioModbus
        public cSioModbus SioMB;

        //Object TCP_Modbus
        public cTCPModbus TCP_MB;


        /// <summary>
        /// Settings read by LadeIniWerte when the form loads and written by SpeichereIniWerte when
        /// it closes; supplies the IP address, TCP choice, controller address and auto-load flag
        /// used in this file.
        /// </summary>
        public SaveParameter IniSavePara;
        /// <summary>
        /// Created in the constructor.
        /// </summary>
        SerialPort SerPort;

        //Meldungen am Ende der ProgressBar
        private string MeldungsText;
        private bool MeldungTextBlock;
        private Int16 ListenIndex;
        private Int16 Zahlenwert;
        private Int16 Schnellverstellung;
        public Int16 AktZone;
        public bool AktAllgemein;
        public bool ReglerOnlineAlt;    //für Wechsel der Bildfarben bei Online/Offline Wechsel
        public bool ReglerOnline;       //wenn false Regler ist Offline
        /// <summary>
        /// Set to true in Form1_FormClosing together with CancelAsync and SioMB.Cancel.
        /// </summary>
        private Boolean backgroundWorker_Cancel;
        /// <summary>
        /// Cleared whenever an XML configuration is loaded, because the loaded values then need not
        /// match the connected device.
        /// </summary>
        private bool ReglerSynchron;
        private bool ReglerwarSynchron; //notwendig falls beim Worker_Ende Regler asynchron steht
        public bool ParameterListeInitiallisiert;
        
        private int timer3_counter;
        private Color ColorAktiv;           //Farbe für Markierung der aktiven Parameter in allen Bildern
        private Color ColorTextAktiv;       //Textfarbe für Markierung der aktiven Parameter in allen Bildern
        /// <summary>
        /// Holds BW_Object jobs; Form1_Load puts two BW_KEINE_AKTION entries in it before the
        /// cyclic timer starts.
        /// </summary>
        public Queue SioQueue;              //Sio-Kommandos(Anweisungen) work in Queue-manner

        public bool ZonenKonfAktiv;        //Flag, wenn Zonen in NodeTreeView konfiguriert werden
        /// <summary>
        /// Set by the constructor to the opposite of ZonenKonfAktiv, so the first comparison of the
        /// two sees a change.
        /// </summary>
        bool ZonenKonfAktivAlt;
        UInt16 EbenenStatusAlt;
        /// <summary>
        /// Starts at 0 in the constructor and is set back to 0 after an XML load, just before
        /// InitTreeView runs.
        /// </summary>
        UInt16 ReglerZonenZahlAlt;         //aktuell konfigurierte Zonenzahl im Regler
        public int ZoneKonfig;//*siehe cZonenTexte    //=0 wenn die Zoneninformation in jedem Regler gleich konfiguriert ist (Haus_Zone)
                                            //=1 wenn die Zoneninformation des aktiven Reglers untershciedlich konfiguriert ist (Regler_Zone)
        
        //Printing
        private string stringToPrint;
        /// <summary>
        /// Page counter for printing.
        /// </summary>
        private int seitenNummer = 0;
        Font printFont;
        
        //Sprachumstellung
        public System.Resources.ResourceManager LocRM;
        /// <summary>
        /// Language code read from the application settings in the constructor; only "de" and "en"
        /// change the UI culture, and any other value keeps the thread's current culture.
        /// </summary>
        string NeueSprache;
        /// <summary>
        /// Starts empty in the constructor.
        /// </summary>
        string AlterParameterName;

        bool TryToConnect = false;

        /// <summary>
        /// Starts at 0 in the constructor.
        /// </summary>
        UInt16 TimerZeitscheibe = 0;
        /// <summary>
        /// Copied from IniSavePara.AutoLoadAtStart as the last step of Form1_Load, after
        /// LadeIniWerte has filled the settings.
        /// </summary>
        bool AutomaticLoadAtStart;

        #endregion

        #region Steuerelemente
        /// <summary>
        /// Designer container for the form's components.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private BackgroundWorker backgroundWorker1;
        private ToolStrip toolStrip1;
        private ToolStripButton ToolStripButtonReglerLesen;
        private ToolStripButton ToolStripButtonOeffnen;
        private ToolStripButton toolStripButtonSpeichern;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton toolStripButtonHilfe;
        private ToolStripButton toolStripButtonSchnittstelleKonfig;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Started first in Form1_Load and stopped when the form closes.
        /// </summary>
        private System.Windows.Forms.Timer timer1_UhrAnzeige;
        public StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabelZeit;
        private ToolStripStatusLabel toolStripStatusLabelStatus;
        private ToolStripPanel BottomToolStripPanel;
        private ToolStripPanel TopToolStripPanel;
        private ToolStripPanel RightToolStripPanel;
        private ToolStripPanel LeftToolStripPanel;
        private ToolStripContentPanel ContentPanel;
        public ColorProgressBar ProgressBar1;
        private System.Windows.Forms.Timer timer2_Scanning;
        /// <summary>
        /// Stopped both when the form closes and in the finalizer.
        /// </summary>
        private Stopwatch TimerDuration;
        private ToolStripButton toolStripButtonReglerSchreiben;
        public Button buttonFarbe;
        /// <summary>
        /// Started in Form1_Load only after the TCP address has been set from the stored settings.
        /// </summary>
        private System.Windows.Forms.Timer timer3_Zykl_Sio;
        /// <summary>
        /// Started last among the timers in Form1_Load and stopped in the finalizer;
        /// Form1_FormClosing does not stop it.
        /// </summary>
        private System.Windows.Forms.Timer timer5WorkerStart;
        private ToolStripDropDownButton toolStripDropDownButtonExtras;
        private ToolStripMenuItem lizenzierungToolStripMenuItem1;
        private ToolStripButton toolStripButtonInformation;
        private ToolStripMenuItem werkseinstellungToolStripMenuItem;
        private ToolStripMenuItem ToolStripMenuItemProzessvisualisierung;
        private Panel panel1;
        private Button buttonSynchron;
        public DataGridView dataGridViewRegler;
        private Label labelMax;
        private Label labelMin;
        private NumericUpDown numericUpDownAlterWert;
        private NumericUpDown numericUpDownEinst;
        private RadioButton radioButtonAus;
        private Button buttonDown;
        private Button buttonUp;
        private TextBox textBoxEinst;
        private Label labelParametername;
        private ListBox listBoxEinst;
        public Button buttonEnter;
        private Panel panelKopfZeile;
        public TextBox textBoxNameRegler;
        private TextBox textBoxProzessVisualisierung;
        private Button buttonCopy;
        private ToolStripButton toolStripButtonDrucken;
        private PrintDialog printDialog1;
        private NumericUpDown numUD_Min;
        private System.Windows.Forms.Timer timer4_Progressbar;
        public SplitContainer splitContainerMitte;
        private ToolStripButton toolStripButtonAbbruch;
        private ToolStripMenuItem ToolStripMenuItemKonfiguration;
        public Panel panelFussZeile;
        private Panel panelMitte;
        private TextBox textBoxHaupt;
        private Panel panelTabellenFenster;
        private Panel panel2;
        private ToolStripButton toolStripButtonKonfiguration;
        private ToolStripButton toolStripButtonVisualisierung;
        private Panel panelUeberschrift;
        private TextBox textBoxUeberschrift;
        private Label labelKonf;
        private ToolStripMenuItem reglerInfoToolStripMenuItem;
        private Label labelGeraeteID;
        private Button buttonVisKonf;
        public Panel panelRechts;
        private ToolStripMenuItem freigabeToolStripMenuItem;
        private Button buttonSollwert2;
        private ToolStripMenuItem languageToolStripMenuItem;
        private ToolStripMenuItem englishToolStripMenuItem;
        private ToolStripMenuItem germanToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem namesToolStripMenuItem;
        public TreeView treeView1;
        private ImageList imageList2;
        private ToolStripMenuItem toolStripMenuItemRecording;
        private ToolStripButton toolStripButtonGraph;
        private ImageList imageListGraph;
        private CheckedListBox checkedListBox1aa;
        private CheckedListBox checkedListBox2a;
        private CheckedListBox checkedListBox2b;
        private CheckedListBox checkedListBox1b;
        private CheckedListBox checkedListBox1ab;
        private CheckedListBox checkedListBox4;
        private CheckedListBox checkedListBox3;
        #endregion

        #region Funktionen
        /***********************************************************************************************************************
         * 
         * ErzeugeDruckBild()
         * 
         * ***********************************************************************************************************************/
        void ErzeugeDruckBild()
        {
            //Anlegen aller AktNodes in der Form:
            sAktNodes[] AktNode = new sAktNodes[7];
            // Builds the whole print report as one string in stringToPrint. It writes a time stamp
            // and the device data, then the general levels, then the zone levels, then the
            // program-controller level, and finally each program with its steps. A level is
            // printed only when its bit is set in Regler.EbenenStatus. For each parameter the
            // value is shown as its special text when ST_TXTZAHL is set and the value equals the
            // special-text position, as scan text when ST_TXTPAR is set, and otherwise as a number
            // formatted with its exponent.
            AktNode[0] = new sAktNodes(   "KeyAllgemein",             "StrAllgemein",          EBENE.Allgemein);
            AktNode[1] = new sAktNodes( "KeySchnittstelle",       "StrSchnittstellen",         EBENE.Schnittstelle);
            AktNode[2] = new sAktNodes(     "KeyAlarm_1",          "StrGrenzwert1",            EBENE.Alarm1);
            AktNode[3] = new sAktNodes(     "KeyAlarm_2",          "StrGrenzwert2",            EBENE.Alarm2);
            AktNode[4] = new sAktNodes( "KeyStromAlarm",           "StrStromalarm",       EBENE.StromAlarm);
            AktNode[5] = new sAktNodes( "KeyMonitoring1",        "StrMonitoring1",            EBENE.Monitoring1);
            AktNode[6] = new sAktNodes( "KeyMonitoring2",      "StrMonitoring2",            EBENE.Monitoring2);
            // Kept apart from AktNode because this level is printed after the zone section, with
            // its own header and loop.
            sAktNodes AktNodeProgrammregler = new sAktNodes("KeyProgrammregler", "StrProgrammregler", EBENE.Programmregler);
            
            sAktNodes[] AktNodeZone = new sAktNodes[5];
            AktNodeZone[0] = new sAktNodes("KeyZone",            "StrZone",         EBENE.Zone);
            AktNodeZone[1] = new sAktNodes("KeyRegelparameter",  "StrRegelparameter",         EBENE.Regelparameter);
            AktNodeZone[2] = new sAktNodes( "KeySoftstart",   "StrSoftStart",           EBENE.Softstart);
            AktNodeZone[3] = new sAktNodes("KeyAlarmwerte",     "StrGrenzwerte",           EBENE.StromAlarm);    //Strom Alarm (für diese Form gibt es keine zahlenwertige Zonenparameter)
            AktNodeZone[4] = new sAktNodes("KeySensor",             "StrSensor",          EBENE.Sensor);
            // Its Type is overwritten for each program number in the program loop further down.
            sAktNodes AktNodeProgrammreglerProgramm = new sAktNodes("KeyProgrammreglerProgramm",    //StrProgramm muss diesem Key immer angehängt werden
                                                                         "StrProgrammreglerProgramm", EBENE.Programm);
            sAktNodes AktNodeProgrammreglerSchritt = new sAktNodes("KeyProgrammreglerSchritt",    //StrProgrammreglerSchrit muss diesem Key immer angehängt werden
                                                                       "StrProgrammreglerSchritt", EBENE.ProgrammreglerSchritt);

            string helpstr;
            // Long date plus long time in the current culture; PadLeft(70) pushes it right, so a
            // 40-character stamp gets 30 leading spaces.
            helpstr = DateTime.Now.ToLongDateString() + "  " + DateTime.Now.ToLongTimeString();
            helpstr = helpstr.PadLeft(70);
            stringToPrint = helpstr + "\n";
            stringToPrint = stringToPrint + "\n";

            
            //falls Regler nicht angeschlossen oder Konfig nicht geladen
            if (Regler.ParameterSatz.Count == 0)
            {
                // Leaves the method early, so the report holds only the time stamp, a blank line
                // and this message.
                stringToPrint = stringToPrint + LocRM.GetString("StrKeineParameterGeladen") + "\n";
                return;
            }
            string SV;
            string SP;

            // For a numeric value of 1203, the custom pattern puts the two low digits after the
            // slash and gives "12/03"; the width 4 right-aligns shorter results.
            SV = string.Format("{0,4:00/00}", Regler.SoftwareVersion); //Softwareversion im Format nn-nn holen
            // The digits fill the pattern from the right: 12345 gives "123-45" and 345 gives
            // "3-45", right-aligned to width 6 as "  3-45".
            SP = string.Format("{0,6:###-##}", Regler.SprachVersion); //Regler-Sprachversion  im Format nnn-nn holen
            // The identity line gets the IP address only when TCP is the selected connection.
            stringToPrint = stringToPrint + LocRM.GetString("StrGeraeteID") + ": R" + Regler.ReglerTyp.ToString() + "   " + Regler.IdentNummer;
            if (IniSavePara.TCPAusgewaehlt)
            {
                stringToPrint = stringToPrint + "   IP-Adresse:" + IniSavePara.IP_Adresse;
            }
            stringToPrint = stringToPrint + "\n";
            stringToPrint = stringToPrint + "Software: " + Regler.TextGeraeteInfo + "  Version: " + SV + "  " + LocRM.GetString("StrSprache") + ": " + SP + "\n";
            // A serial number of 0 suppresses this line.
            if (Regler.SerienNummer != 0)
            {
                stringToPrint = stringToPrint + LocRM.GetString("StrSerienNr")+ ": " + Regler.SerienNummer + "\n";
            }
            stringToPrint = stringToPrint +LocRM.GetString("StrGeraete")+ " Info: " + Regler.TextExtInfo + "\n";

            stringToPrint = stringToPrint + "\n" + LocRM.GetString("StrAllgParameter") + ":\n\n";
            // Every section header starts with a line break and is padded with '-' to 60
            // characters.
            for (int i = 0; i < AktNode.Length; i++)
            {
                
                if ((AktNode[i].EbeneAkt & Regler.EbenenStatus) != 0)   //falls der Regler die Ebene unterstützt
                {
                    helpstr = "\n" + LocRM.GetString(AktNode[i].NodeText);
                    helpstr = helpstr.PadRight(60, '-');
                    stringToPrint = stringToPrint + helpstr + "\n";

                    for (int j = 0; j < Regler.ParameterSatz.Count; j++)
                    {
                        cParameterListe Para;               //aktuelle Parameterliste
                        Para = Regler.ParameterSatz[j];
                        
                        
                        // Zone index 0 is passed, so a general parameter is checked and printed
                        // only with its first data set, ParamSatzDaten[0].
                        if(IstParameterErlaubt(Para, AktNode[i].Type, 0) && Para.ParamAllgemein  )
                        {
                            
                            helpstr = string.Format("{0}: ", Para.Name);
                            // Padding the "Name: " part to 32 characters puts all values of this
                            // section in one column.
                            helpstr = helpstr.PadRight(32, ' ');
                            stringToPrint = stringToPrint + helpstr;
                            //evtl. vorhandene Sondertexte ausgeben (nur wenn Bit ST_TXTZAHL UND Zahlenwert gleicher Wert wie Sondertext-Zeichen)
                            if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTZAHL) != 0 && (Para.ParamSatzDaten[0].PosSondertextzeichen == Para.ParamSatzDaten[0].Wert))
                            {
                                stringToPrint = stringToPrint + string.Format("{0}", Para.ParamSatzDaten[0].Sondertext) + "\n";
                            } 
                            else if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTPAR) != 0)
                            {
                                stringToPrint = stringToPrint + string.Format("{0}", Para.ParamSatzDaten[0].GetScanText(Para.ParamSatzDaten[0].Wert)) + "\n"; 
                            }
                            else
                            {
                                stringToPrint = stringToPrint + string.Format("{0}", FormatierteAusgabe(Para.ParamSatzDaten[0].Wert, Para.ParamSatzDaten[0].Exponent)) + "\n"; 
                            }
                        }
                    }
                }
            }

            
            stringToPrint = stringToPrint + "\n" + LocRM.GetString("StrZonenParameter")+":\n\n";
            // In the zone section a header is padded to 70 characters without a trailing newline,
            // because each parameter row below begins with its own line break.
            for (int j = 0; j < AktNodeZone.Length; j++)    //j gibt die Ebene an
            {
                
                if ((AktNodeZone[j].EbeneAkt & Regler.EbenenStatus) != 0)   //falls der Regler die Ebene unterstützt
                {
                    helpstr = "\n" + LocRM.GetString(AktNodeZone[j].NodeText);
                    helpstr = helpstr.PadRight(70, '-');
                    stringToPrint = stringToPrint + helpstr;

                    for (int k = 0; k < Regler.ParameterSatz.Count; k++)
                    {
                        bool ParameterDrin = false;
                        cParameterListe Para;               //aktuelle Parameterliste


                        Para = Regler.ParameterSatz[k];
                        
                        // A parameter counts for this level once any zone allows it; the loop
                        // stops at the first such zone.
                        for (Int16 t=0; t < Regler.Zonenzahl; t++) //t gibt die aktuelle Zone wieder
                        {
                            if (IstParameterErlaubt(Para, AktNodeZone[j].Type, t) == true)       //falls der Parameter in den ErlaubtenParametern ist
                            {
                                ParameterDrin = true;
                                break;
                            }
                        }
                        // General parameters are left out here even when they are allowed, since
                        // the section above already printed them.
                        if (Para.ParamAllgemein == false)
                        {
                            if (ParameterDrin == true)
                            {
                                stringToPrint = stringToPrint + string.Format("\n{0}: ", Para.Name) + "\n";
                                // Writes one cell per zone as "zone:value", padded to 6
                                // characters, with " | " between cells but not after the last one.
                                // With 3 zones and values 10, 20 and a hidden third zone, the row
                                // is "1:10   | 2:20   | 3:----".
                                for (int l = 0; l < Regler.Zonenzahl; l++)
                                {
                                    // Visibility is tested per zone and comes before the text
                                    // cases, so a hidden zone always shows "----" whatever its
                                    // value is.
                                    if ((Para.ParamSatzDaten[l].Status & ST_REGLER.ST_SICHTB) == 0)
                                    {
                                        helpstr = string.Format("{0}:----", l+1);
                                    }
                                    else if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTZAHL) != 0 && (Para.ParamSatzDaten[l].PosSondertextzeichen == Para.ParamSatzDaten[l].Wert))
                                    {
                                        helpstr = string.Format("{0}:{1}", l+1 ,Para.ParamSatzDaten[l].Sondertext);
                                    }
                                    else if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTPAR) != 0)     //Anstelle Zahl Text printen
                                    {
                                        helpstr = string.Format("{0}:{1}", l + 1, Para.ParamSatzDaten[l].GetScanText(Para.ParamSatzDaten[l].Wert));
                                    }
                                    else
                                    {
                                        helpstr = string.Format("{0}:{1}", l+1 , FormatierteAusgabe(Para.ParamSatzDaten[l].Wert, Para.ParamSatzDaten[l].Exponent));
                                    }
                                    helpstr = helpstr.PadRight(6, ' ');
                                    stringToPrint = stringToPrint + helpstr;
                                    if (l < (Regler.Zonenzahl-1))
                                    {
                                        stringToPrint = stringToPrint + " | ";
                                    }
                                }
                                stringToPrint = stringToPrint + "\n";
                            }
                        }
                    }
                }
            }
            // The header is written only when the controller supports the level.
            if ((AktNodeProgrammregler.EbeneAkt & Regler.EbenenStatus) != 0)   //falls der Regler die Ebene unterstützt
            {
                helpstr = "\n"+ LocRM.GetString(AktNodeProgrammregler.NodeText);
                helpstr = helpstr.PadRight(60, '-');
                stringToPrint = stringToPrint + helpstr + "\n";
            }
            for (int j = 0; j < Regler.ParameterSatz.Count; j++)
            {
                cParameterListe Para;               //aktuelle Parameterliste
                Para = Regler.ParameterSatz[j];

                // Unlike the general section, this test does not check ParamAllgemein; only the
                // permission for the program-controller key is checked.
                if (IstParameterErlaubt(Para, AktNodeProgrammregler.Type, 0) == true)       //falls der Parameter in den ErlaubtenParametern ist
                {
                    helpstr = string.Format("{0}: ", Para.Name);
                    helpstr = helpstr.PadRight(32, ' ');
                    stringToPrint = stringToPrint + helpstr;
                    //evtl. vorhandene Sondertexte ausgeben (nur wenn Bit ST_TXTZAHL UND Zahlenwert gleicher Wert wie Sondertext-Zeichen)
                    if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTZAHL) != 0 && (Para.ParamSatzDaten[0].PosSondertextzeichen == Para.ParamSatzDaten[0].Wert))
                    {
                        stringToPrint = stringToPrint + string.Format("{0}", Para.ParamSatzDaten[0].Sondertext) + "\n";
                    }
                    else if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTPAR) != 0)
                    {
                        stringToPrint = stringToPrint + string.Format("{0}", Para.ParamSatzDaten[0].GetScanText(Para.ParamSatzDaten[0].Wert)) + "\n";
                    }
                    else
                    {
                        stringToPrint = stringToPrint + string.Format("{0}", FormatierteAusgabe(Para.ParamSatzDaten[0].Wert, Para.ParamSatzDaten[0].Exponent)) + "\n";
                    }
                }
            }

            // Programs are counted from 1. With AnzahlProgramme = 0 nothing is printed for
            // programs or steps, and program 2 uses the key "KeyProgrammreglerProgramm2".
            for (int pn = 1; pn <= Regler.AnzahlProgramme; pn++)
            {
                AktNodeProgrammreglerProgramm.Type = "KeyProgrammreglerProgramm" + pn.ToString();    //Schlüsselbestandteil auf programmnummer setzen
                helpstr = "\n"+ LocRM.GetString(AktNodeProgrammreglerProgramm.NodeText) + " " + pn.ToString();
                helpstr = helpstr.PadRight(70, '-') + "\n";
                stringToPrint = stringToPrint + helpstr;
                for (int j = 0; j < Regler.ParameterSatz.Count; j++)
                {
                    cParameterListe Para;               //aktuelle Parameterliste
                    Para = Regler.ParameterSatz[j];

                    if(IstParameterErlaubt(Para,AktNodeProgrammreglerProgramm.Type, 0) == true )
                    {
                        helpstr = string.Format("{0}: ", Para.Name);
                        helpstr = helpstr.PadRight(32, ' ');
                        stringToPrint = stringToPrint + helpstr;
                        if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTZAHL) != 0 && (Para.ParamSatzDaten[0].PosSondertextzeichen == Para.ParamSatzDaten[0].Wert))
                        {
                            stringToPrint = stringToPrint + string.Format("{0}", Para.ParamSatzDaten[0].Sondertext) + "\n";
                        }
                        else if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTPAR) != 0)
                        {
                            stringToPrint = stringToPrint + string.Format("{0}", Para.ParamSatzDaten[0].GetScanText(Para.ParamSatzDaten[0].Wert)) + "\n";
                        }
                        else if((Para.Status & LibraryQuaveFen.ST_REGLER.ST_BIT_PARA) != 0)
                        {
                            string bitpara="";
                            for (int i = 0; i < Regler.Zonenzahl; i++)
                            {
                                if((Para.ParamSatzDaten[0].Wert & (1 << i)) == (1 << i))
                                {
                                    bitpara += ((i+1) % 10).ToString();
                                }
                                else 
                                {
                                    bitpara += "_";
                                }
                            }
                            stringToPrint = stringToPrint + bitpara + "\n";
                        }
                        else
                        {
                            stringToPrint = stringToPrint + string.Format("{0}", FormatierteAusgabe(Para.ParamSatzDaten[0].Wert, Para.ParamSatzDaten[0].Exponent)) + "\n";
                        }
                    }
                }
                // Step keys are numbered across all programs: with AnzahlSchritte = 8, program 2
                // step 3 uses "KeyProgrammreglerSchritt11", while its heading shows the local
                // number 3.
                for (int sn = 1; sn <= Regler.AnzahlSchritte; sn++)
                {
                    AktNodeProgrammreglerSchritt.Type = "KeyProgrammreglerSchritt" + (sn + (pn - 1) * Regler.AnzahlSchritte).ToString();    //Schlüsselbestandteil auf schrittnummer setzen
                    helpstr = "\n" + LocRM.GetString(AktNodeProgrammreglerSchritt.NodeText)  + " " + sn.ToString();
                    helpstr = helpstr.PadRight(50, '-') + "\n";
                    stringToPrint = stringToPrint + helpstr;
                    for (int j = 0; j < Regler.ParameterSatz.Count; j++)
                    {
                        cParameterListe Para;               //aktuelle Parameterliste
                        Para = Regler.ParameterSatz[j];

                        if(IstParameterErlaubt(Para, AktNodeProgrammreglerSchritt.Type, 0) == true)       //falls der Parameter in den ErlaubtenParametern ist
                        {
                            // Step parameters are written one after another on the same line as
                            // "Name: value", and each value is padded to 6 characters; no newline
                            // follows until the program ends.
                            stringToPrint = stringToPrint + string.Format("{0}: ", Para.Name);
                            if ((Para.ParamSatzDaten[0].Status & LibraryQuaveFen.ST_REGLER.ST_SICHTB) == 0) //wenn nicht sichtbar dann Striche ausgeben
                            {
                                helpstr = string.Format("----");
                            }
                            else if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTZAHL) != 0 && (Para.ParamSatzDaten[0].PosSondertextzeichen == Para.ParamSatzDaten[0].Wert))
                            {
                                helpstr = string.Format("{0}",Para.ParamSatzDaten[0].Sondertext);
                            }
                            else if ((Para.Status & LibraryQuaveFen.ST_REGLER.ST_TXTPAR) != 0)     //Anstelle Zahl Text printen
                            {
                                helpstr = string.Format("{0}", Para.ParamSatzDaten[0].GetScanText(Para.ParamSatzDaten[0].Wert));
                            }
                            else
                            {
                                helpstr = string.Format("{0}", FormatierteAusgabe(Para.ParamSatzDaten[0].Wert, Para.ParamSatzDaten[0].Exponent));
                            }
                            helpstr = helpstr.PadRight(6, ' ');
                            stringToPrint = stringToPrint+helpstr;
                        }
                    }
                }
                // Closes the current program's block, which also ends the line of step values.
                stringToPrint = stringToPrint + "\n";
            }
        }


        /***********************************************************************************************************************
         * 
         * Form1()
         * 
         * ***********************************************************************************************************************/
        public Form1()
        {
            // The UI culture is set before InitializeComponent, so any culture-dependent resources
            // it loads, and the later ResourceManager lookups, use the stored language.
            NeueSprache = QuaveFen.Properties.Settings.Default.Sprache;
            if (NeueSprache == "de")
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
            }
            else if (NeueSprache == "en")
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            }
            // Must run before any control or component is touched; backgroundWorker1 is configured
            // a few lines below.
            InitializeComponent();
            Zonenliste = new List<cZone>();
            Sollwert2Aktiv = false; //muss vor InitTreeView() gemacht worden sein
            Regler = new cRegler();
            ReglerAktAngeschlossen = new cRegler();
            ZonenTexte = new cZonenTexte();
            IniSavePara = new SaveParameter();
            SerPort = new SerialPort();
            SioMB = new cSioModbus();
            TCP_MB = new cTCPModbus();
            LibFu = new LibraryQuaveFen.MyLib();
            SioQueue = new Queue();
            MeldungsText = "";
            // BackgroundWorker throws InvalidOperationException on ReportProgress or CancelAsync
            // unless these two properties are true.
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
            ColorAktiv = SystemColors.Highlight;
            ColorTextAktiv = SystemColors.HighlightText;
            TimerDuration = new Stopwatch();
            ParameterListeInitiallisiert = false;
            ZonenKonfAktiv = false;  //kein ZoneKonfigurieren aktiv
            ZonenKonfAktivAlt = !ZonenKonfAktiv; // sicher zum "ErstmalLesen"
            EbenenStatusAlt = 0;     //sicher zum "ErstmalLesen"
            ReglerZonenZahlAlt = 0;  //sicher zum "ErstmalLesen"
            AlterParameterName = "";  //sicher zum "ErstmalLesen"
            ZoneKonfig = 1;
            TryToConnect = false;
            TimerZeitscheibe = 0;

            MeldungTextBlock = false;
            
        }

        //Destructor
        ~Form1()
        {
            // Stops all timers and the stopwatch when the finalizer runs. This includes
            // timer5WorkerStart, which Form1_FormClosing leaves running.
            timer1_UhrAnzeige.Stop();
            timer2_Scanning.Stop();
            timer3_Zykl_Sio.Stop();
            timer4_Progressbar.Stop();
            TimerDuration.Stop();
            timer5WorkerStart.Stop();
        }

        #region fonts
        //FONTS aus Ressourcen lesen und ins system eintragen
        #region ressource_fonts
   
        [DllImport("gdi32.dll")]
        private static extern IntPtr AddFontMemResourceEx(IntPtr pbfont,uint cbfont, IntPtr pdv, [In] ref uint pcFonts);

        /// <summary>
        /// For each of the two embedded fonts, this copies the resource bytes into an unmanaged
        /// block, registers them with GDI and with privateFontCollection, and then frees the block.
        /// Both family fields are then set from the collection's first family. It must run before
        /// any AllocFont call, because until then both fields are null.
        /// </summary>
        private void loadfont()
        {
            byte[] fontData = Properties.Resources.Share_Bold;
            int dataLength = Properties.Resources.Share_Bold.Length;

            // AddMemoryFont and AddFontMemResourceEx take a pointer to unmanaged memory, so the
            // managed byte array is copied into a CoTaskMem block first.
            IntPtr fontPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(dataLength);
            System.Runtime.InteropServices.Marshal.Copy(fontData, 0, fontPtr, dataLength);

            uint cFonts = 0;
            // Registers the same bytes with GDI for this process; cFonts receives the number of
            // fonts installed from the block.
            AddFontMemResourceEx(fontPtr, (uint)fontData.Length, IntPtr.Zero, ref cFonts);

            // Creates a new collection on each call; only the first font's call creates it, and
            // the second font is added to the same collection.
            privateFontCollection = new PrivateFontCollection();
            // Pass the pointer to the font memory block
            privateFontCollection.AddMemoryFont(fontPtr, dataLength);

            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(fontPtr);

            //weiter font

            fontData = Properties.Resources.Babel_Sans;
            dataLength = Properties.Resources.Babel_Sans.Length;

            fontPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(dataLength);
            System.Runtime.InteropServices.Marshal.Copy(fontData, 0, fontPtr, dataLength);

            cFonts = 0;
            AddFontMemResourceEx(fontPtr, (uint)fontData.Length, IntPtr.Zero, ref cFonts);

            privateFontCollection.AddMemoryFont(fontPtr, dataLength);

            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(fontPtr);


            ff_Share_Bold = privateFontCollection.Families[0];
            ff_Babel_Sans = privateFontCollection.Families[0];
        }

        #endregion

        //Fonts auf control faimilien und größen legen
        public void AllocFont(FontFamily ff, Control c, float size)
        {
            // Creates a new Font of the given family in Regular style; with this constructor the
            // size is in points, so 13f means 13 pt.
            c.Font = new Font(ff, size, FontStyle.Regular);
        }

        /// <summary>
        /// lokale Fonts in ressourcen lesen und zuordnen, etc...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Must come before the AllocFont calls below, which read the family fields that
            // loadfont sets.
            loadfont();

            #region font-allocate
            AllocFont(ff_Babel_Sans, dataGridViewRegler, 13f);
            AllocFont(ff_Babel_Sans, listBoxEinst, 12f);
            AllocFont(ff_Babel_Sans, buttonCopy, 11f);
            AllocFont(ff_Babel_Sans, buttonEnter, 11f);
            AllocFont(ff_Babel_Sans, labelParametername, 14f);
            AllocFont(ff_Babel_Sans, textBoxEinst, 12f);

            #endregion

            timer1_UhrAnzeige.Start();

            // Must run before the IP address is handed to TCP_MB and before AutomaticLoadAtStart
            // is copied, because both read IniSavePara.
            LadeIniWerte();    //zuletzt verwendeten Ini-Werte benutzen und aktuell belegen 

            timer4_Progressbar.Start();

            // Two empty jobs; the worker does nothing for them.
            SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_KEINE_AKTION, 0, 0, 0));
            SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_KEINE_AKTION, 0, 0, 0));
            // The TCP client receives the stored address before timer3_Zykl_Sio starts its cyclic
            // communication.
            TCP_MB.IP_Adresse = IniSavePara.IP_Adresse;

            timer3_Zykl_Sio.Start();  //Timer starten der erst nach Updaten der Komm-Init-Daten  Daten holt  (Move)
            

            //Muss hier gestartet werden (und nicht weiter oben)
            timer5WorkerStart.Start();  //zeit um worker zu starten, der geht erst wenn das Form fertig aur. gezeichnet wurde


            // Shows the configuration name from ZonenTexte; when that name is empty, the fixed
            // default name is shown instead.
            if (ZonenTexte.KonfigNameText.Length > 0)
            {
                textBoxNameRegler.Text = ZonenTexte.KonfigNameText;
            }
            else
            {
                textBoxNameRegler.Text = "ZaltaLor 3";
            } //Wenn keine geladen wurde, default programm


            // LocRM exists only from here on. Every LocRM.GetString call, as in the report builder
            // or the file-open handler, depends on Form1_Load having finished. It looks up
            // "QuaveFen.WinFormStrings" in this assembly for the UI culture set in the
            // constructor.
            LocRM = new ResourceManager("QuaveFen.WinFormStrings", this.GetType().Assembly);
            AutomaticLoadAtStart = IniSavePara.AutoLoadAtStart;
        }
        /// <summary>
        /// beim beenden hier politiken klären, dass alles "sauber" hinterlassen wird
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // First stops the worker, the serial Modbus and the TCP connection, then stops the
            // timers and saves the settings, and only then waits for the worker to finish.
            backgroundWorker1.WorkerSupportsCancellation = true;  //um sicher zu sein
            backgroundWorker1.CancelAsync();
            backgroundWorker_Cancel = true;
            SioMB.Cancel = true;
            TCP_MB.cTCPModbus_Closing();

            timer1_UhrAnzeige.Stop();
            timer2_Scanning.Stop();
            timer3_Zykl_Sio.Stop();
            timer4_Progressbar.Stop();

            TimerDuration.Stop();

            // The settings are saved before the wait loop below.
            SpeichereIniWerte();   //sichere alle relevanten Werte für timeron geöffneten Programms
            QuaveFen.Properties.Settings.Default.Save(); //Setzt Spracheinstellungen beim Neustart u.a.

            // Starts full at 1000 and loses 20 on each pass of the loop, so it runs empty after 50
            // passes, or about 25 s at 500 ms per pass.
            ProgressBar1.Minimum = 0;
            ProgressBar1.Maximum = 1000;
            ProgressBar1.Value = ProgressBar1.Maximum;
            bool flag = false;
            // BackgroundWorker reports completion through the UI message queue, so IsBusy only
            // turns false while Application.DoEvents processes messages inside this loop.
            while (backgroundWorker1.IsBusy) //evtl. macht hier DoEvents Sinn, da mal kurz der background worker AKtionen macht...gleich abgebrochen wird
            {
                // Toggling flag on each pass swaps the button's colours, so it blinks every 500 ms
                // while the form waits.
                flag = !flag;
                ProgressBar1.Decrement(20);
                this.Text = "waiting for termination of background task";
                buttonFarbe.Text = "Waiting";
                if(flag == true)
                {
                    buttonFarbe.BackColor = PAN.Blau;
                    buttonFarbe.ForeColor = Color.White;
                }
                else
                {
                    buttonFarbe.BackColor = Color.White;
                    buttonFarbe.ForeColor = PAN.Blau;
                }
                Application.DoEvents();
                Thread.Sleep(500); //warte damit worker beendet 
            }
           
            // Reached only after the worker is no longer busy.
            this.Text = "Closing";
        }

        #endregion



        //Bestimmt den ParaIndex des aktuellen Parameters (GridReader) aus Index-spalte
        public Int16 getParaIndexOfCurrentRow()
        {
            // Requires a current row in dataGridViewRegler; the value comes from the Index column
            // of that row, not from the row's position.
            int selRow = dataGridViewRegler.CurrentRow.Index;
            // Convert.ToInt16 gives 0 for a null cell and throws for text that is not a number or
            // a value outside the Int16 range.
            return Convert.ToInt16(dataGridViewRegler.Rows[selRow].Cells[(int)DG_KONF.Index].Value);
        }

        /*******************************************************************************************************************************
         * ErmittleReglerbild(UInt16 ReglerTyp)
         * 
         * Return: 0: für unbekannte Reglertypen bzw. für Regler für die noch kein Bild hinterlegt ist
         *         200 bis 800-er für gängige Reglervarianten der E32xx,E34xx bzw E36xx lt Zuordnung unten
         *         
         * spart $den if...else-Codeblock in Programmblockm DownloadRegler am Ende
         * 
         * *****************************************************************************************************************************/
        private int ErmittleReglerbild(UInt16 ReglerTyp)
        {
            // Chooses the picture number from the hundreds block of the type: for example, 2245
            // gives block 22 and returns 5. The method returns 0 or a number from 3 to 10, and 0
            // for any type not listed.
            int TypenBlock = ReglerTyp / 100; //max 5 Blöcke (für E32xx,E34xx bzw E36xx)

            switch (TypenBlock)
            {
                case 22://E3220 für Heizung
                    return 5;
                case 24://E3245 für Heizung
                    return 3;
                case 25://E3260 für Heizung
                    return 4;
                case 10://E3610 für Heizung
                   // Inside block 10 the tens decide the picture: 1045 / 10 = 104 returns 8, while
                   // 1020 / 10 = 102 falls to default and returns 0.
                   switch (ReglerTyp / 10)
                   {
                       case 100://E3610
                           return 7;
                       case 104://E3641 Heizung
                           return 8;
                       case 108://E3651 Heizung
                           return 9;
                       default:        //für ungeklärte Reglertypen
                           return 0;
                   }
                // Types 4000 to 4099 return 6, and types 4100 to 4199 return 10.
                case 40://E3470 Chiller
                   return 6;
                case 41://E3471 Chiller
                   return 10;  
                default:
                   return 0;
            }
        }
        /******************************************************************************************************
         * ToolStripButtonOeffnen_Click
         * 
         * 
         * ***************************************************************************************************/
        private void ToolStripButtonOeffnen_Click(object sender, EventArgs e)
        {
            // Replaces Regler with a cRegler read from a chosen XML file and marks the form as not
            // synchronised with the device. It then rebuilds the tree and selects its first
            // branch, and in every case refreshes the header line at the end.
            Stream myStream = null;
            openFileDialog1.Filter = "XML files (*.xml)|*.xml";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.Title = LocRM.GetString("StrKonfLaden");

            // Only a confirmed dialog loads anything; on cancel the method still runs
            // LadeKopfZeile at the end.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The using block closes the stream whether or not deserialising succeeds.
                    if ((myStream = openFileDialog1.OpenFile()) != null)
                    {

                        using (myStream)
                        {
                            //Serializer erzeugen
                            XmlSerializer xml = new XmlSerializer(typeof(cRegler));
                            // Deserialising replaces the whole Regler object, so the license
                            // status is saved here and written back into the new object.
                            bool LizenzierungOKSave = Regler.LizenzierungOK; //Statusinfo der Lizenz vor Laden merken
                            //deserialize

                            Regler = (cRegler)xml.Deserialize(myStream);
                            Regler.LizenzierungOK = LizenzierungOKSave; //Statusinfo der Lizenz
                            CheckEbenenTreeView(); //prueft ob ausplendbare Ebenen vorhanden sind, sonnst sind Einträge gelöscht

                            //Flaggenaufruß: damit wird angezeigt, dass im Reglerbild noch die Configparameter stehen und keine Zonen- oder anderen Parameter
                            buttonSynchron.Text = LocRM.GetString("StrAsynchron");// "Asynch"; //wird hier geloescht falls Regler gesetzt ist

                            // The orange button and the cleared ReglerSynchron flag show that the
                            // loaded data has not been written to the device; enabling the write
                            // button lets the user send it.
                            buttonSynchron.BackColor = Color.Orange;
                            ReglerSynchron = false;  //beim Laden einer XML-Datei wird Sync gelöscht (sowohl intern als auch in der EZA)
                            toolStripButtonReglerSchreiben.Enabled = true;

                            // The controller address from the stored settings replaces the address
                            // read from the file.
                            Regler.Adresse = IniSavePara.ReglerAdresse;  //extra hier einfügen
                            ParameterListeInitiallisiert = false;  //über buttonSynchron nicht nötig da es nicht einen Kommando Objekt ist (an den das und )

                            
                            panel2.BackColor = Color.Black; //Damit gleich erkannt wird, dass Daten unbekannt sind
                            InitTexteVisualisierung();
                        

                        } //Auch wenn was schief geht wird der Stream wieder geschlossen
                    }    
                }
                catch (System.Exception ex)
                {
                    // If Deserialize throws, the assignment does not happen and Regler keeps its
                    // previous object; the steps after the catch still run with whatever Regler
                    // then holds.
                    MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                }

                // The tree is rebuilt only for a nonzero zone count; ReglerZonenZahlAlt is first
                // set back to 0, the same start value the constructor gives it.
                if (Regler.Zonenzahl != 0)
                {
                    ReglerZonenZahlAlt = 0; //Zähler löschen wg. Zonennamen!!
                    InitTreeView();
                }
                // The first branch is selected only when the tree has a root node.
                if (treeView1.Nodes.Count > 0 && treeView1.Nodes[0].Nodes.Count > 0)
                {
                    // Selecting the first child of the root node and focusing the tree shows that
                    // branch expanded.
                    TreeNode helpNode = treeView1.Nodes[0].Nodes[0]; //damit Baumast erscheint
                    treeView1.SelectedNode = helpNode;
                    treeView1.Select();
                }

                // Shows the controller name from the current Regler, which after a failed load is
                // the previous one.
                textBoxNameRegler.Text = Regler.NameRegler;
            }
            
            // Runs in every case, including a cancelled dialog or a failed load.
            LadeKopfZeile();

        }

        #endregion




    }
}
