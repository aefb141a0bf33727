/*
 * Builds and refreshes a per-zone process view of a multi-zone controller, turns button clicks and
 * setpoint entries into queued write requests, and routes each Modbus operation to a TCP or a
 * serial implementation. ProzessvisualisierungToolStripMenuItem_Click fills panelMitte with one
 * EinFenster per zone, in zone order, and tags each control with its zone index. setzeZone later
 * finds a zone's window by that same position and repaints it from Zonenliste and the STATUSW
 * bits, with IniSavePara.VisualisierungAktiv gating it and ReglerOnline choosing between live
 * values and a blanked Offline view. The per-zone handlers read the zone back from the sender's
 * Tag, run the licence check and, except when opening the configuration dialog, the permission
 * check. They then enqueue a BW_Object on SioQueue instead of talking to the device themselves.
 * The wrapper methods at the end read IniSavePara.TCPAusgewaehlt on every call and forward to
 * TCP_MB or SioMB, passing the serial port only on the serial side.
 */
using System;
using System.Drawing;
using System.Collections;                       // Für Queue 
using System.Data;
using System.Windows.Forms;
using System.Threading;							// Für Threads
using System.Diagnostics;                       // Für Process.Start()
using System.Resources;                         // für ResourceMannager
using System.Collections.Generic;               // für List
using System.IO;                                // für MemoryStream()
using System.Text;                              // für UTF8Encoding
using System.Reflection;                        // Versionsinformationen
using System.Deployment.Application;           // "
using System.Globalization;                     // Für Kulturspezifische Schreibweisen
using System.IO.Ports;                          // für Serial Port


// ModBus
using ModbusTCP;                                // Include the Modbus TCP implementation.
using LibraryQuaveFen;

using Microsoft.Win32;
using System.Windows.Forms.DataVisualization.Charting;

namespace QuaveFen
{
    public partial class Form1 : System.Windows.Forms.Form
    {
		/* ======================================== */
        /// <summary>
        /// Initialisert die Parameterstruktur
        /// </summary>
		private void InitZonenParameter()
        {
            // Clearing first makes the list hold exactly Regler.Zonenzahl entries after the loop,
            // one per zone index starting at 0; with a zone count of 0 it ends up empty.
            Zonenliste.Clear();
            for ( short k = 0; k < Regler.Zonenzahl; k++ )
            {
                // Each zone gets its own cZone instance, so later writes to one zone's fields
                // leave the other zones untouched.
                Zonenliste.Add(new cZone());  // Listeneintrag mit den Defaultwerten
            }
        }


        /// <summary>
        /// Queues a switch-on or switch-off request for one zone rather than writing it directly,
        /// so the write happens when SioQueue is processed. The register is AdressBereichStart plus
        /// the zero-based zone: zone 0 uses 36608 and zone 3 uses 36611.
        /// </summary>
        public void ReglerEinAus(int Zone, bool wert, cRegler Re)
        {
            short EinAusWert;
            UInt16 Adresse;
            UInt16 AdressBereichStart = 36608;       /* 0x8f00 */

            /* Zone-Ein-Aus  */
            Adresse = (UInt16)(AdressBereichStart + Zone);

            // Convert.ToInt16 maps true to 1 and false to 0, so switching on sends 1 and switching
            // off sends 0.
            EinAusWert = Convert.ToInt16(wert);
            SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_PROZESSWERT_UEBERTRAGEN, EinAusWert, Adresse, 0, null, 0));
        }



        /// <summary>
        /// Switches the main window into the process view. It rebuilds one EinFenster per zone and
        /// hides the header and toolbar items of the configuration view. It then resizes the form
        /// to the zone grid and, when a controller is attached, queues the initial overview read.
        /// </summary>
        private void ProzessvisualisierungToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Setting this flag is what lets setzeZone and InitTexteVisualisierung act on
            // panelMitte; while it is false, neither of them touches the panel.
            IniSavePara.VisualisierungAktiv = true;

            UInt16 MaxZonen = Regler.Zonenzahl;

            // Up to 12 zones are laid out in 4 columns and larger controllers in 8. For example, 8
            // zones give 2 rows of 4, and 16 zones give 2 rows of 8.
            int MaxSpalten = 4;
            if (Regler.Zonenzahl > 12)
            {
                MaxSpalten = 8;
            }

            // Walking backwards lets Dispose take each window out of the collection without
            // shifting the indexes still to be visited. Clear afterwards drops any other controls
            // that were left.
            for (int i = panelMitte.Controls.Count - 1; i >= 0; i--)
                if (panelMitte.Controls[i] is EinFenster) panelMitte.Controls[i].Dispose();
            // After this the panel holds only the windows added below, in zone order. setzeZone
            // and InitTexteVisualisierung rely on that order when they take
            // panelMitte.Controls[zone].
            panelMitte.Controls.Clear();    // Alte Zonen löschen
            panelMitte.AutoScroll = true;

            // Erzeuge Bedienoberfläche für jede Zone


            for (int i = 0; i < MaxZonen; i++)
            {
                EinFenster TempFenster = new EinFenster();

                // For controller types that match this test, the on/off button is disabled, so
                // their zones cannot be switched through buttonEinAus_Click from this view.
                if (Regler.ReglerTyp / 100 == 10)       /* R1000 & R1600 */
                {
                    TempFenster.buttonEinAus.Enabled = false;       
                }

                // ZonenName is read from index 1 onward, so entry 0 is never used here. With 3
                // names, zones 0 and 1 get the names at indexes 1 and 2, and zone 2 falls back to
                // the localized zone label plus its one-based number.
                if (Regler.ZonenName.Count > i + 1)
                {
                    TempFenster.buttonEinAus.Text = Regler.ZonenName[i + 1];
                }
                else
                {
                    TempFenster.buttonEinAus.Text = LocRM.GetString("StrZone") + (i + 1).ToString();
                }

				// The configuration button always shows the one-based zone number, so zone index 0
				// is labelled as zone 1.
				TempFenster.buttonKonfiguration.Text = LocRM.GetString("StrKonfig") + " " + LocRM.GetString("StrZone") + (i+1).ToString();

                // The column is i modulo MaxSpalten and the row is i divided by MaxSpalten, with a
                // 5-pixel horizontal and a 10-pixel vertical gap. With 4 columns, i = 5 lands in
                // column 1, row 1.
                TempFenster.Location = new Point((i % (MaxSpalten)) * (TempFenster.Size.Width + 5),
                                                 (i / (MaxSpalten)) * (TempFenster.Size.Height + 10));

                // Die Zone merken, welche das zugehörige Fenster repräsentiert
                TagClass TempTagClass       = new TagClass(i, false);
                // Each control gets its own TagClass carrying the zero-based zone. The shared
                // handlers find their zone through the sender, and the On flags of the toggle
                // buttons stay independent of each other.
                TempFenster.buttonOpt.Tag   = TempTagClass;

                TempTagClass                     = new TagClass(i, false);
                TempFenster.buttonAlarmeZuruecksetzen.Tag   = TempTagClass;

                TempTagClass                    = new TagClass(i, false);
                TempFenster.buttonKonfiguration.Tag  = TempTagClass;

                TempTagClass                  = new TagClass(i, false);
                TempFenster.buttonEinAus.Tag  = TempTagClass;

                TempTagClass                     = new TagClass(i, false);
                TempFenster.textBoxSollwert.Tag  = TempTagClass;

                // Die Funktion hinterlegen, die für jeden Knopf ausgeführt werden soll
                TempFenster.buttonOpt.Click += new EventHandler(this.buttonOpt_Click);
                // All windows share the same handler methods; the zone reaches them only through
                // the sender's Tag set above.
                TempFenster.buttonAlarmeZuruecksetzen.Click += new EventHandler(this.buttonAlarmeLoeschen_Click);
                TempFenster.buttonKonfiguration.Click += new EventHandler(this.buttonKonfiguration_Click);
                TempFenster.buttonEinAus.Click += new EventHandler(this.buttonEinAus_Click);
                // The setpoint is sent on KeyUp when Enter is released in the box. This works
                // because AcceptButton is cleared further down, so Enter is not taken by a form
                // button.
                TempFenster.textBoxSollwert.KeyUp += new KeyEventHandler(this.textBoxSollwert_KeyUp);

                // Schriftgröße einstellen
				AllocFont(ff_Share_Bold, TempFenster.textBoxStellgrad, 14);
				// Each text control gets the ff_Share_Bold family at a size suited to its role,
				// with the largest sizes for the process value and the setpoint.
				AllocFont(ff_Share_Bold, TempFenster.buttonOpt, 12);
				AllocFont(ff_Share_Bold, TempFenster.buttonAlarmeZuruecksetzen, 12);
				AllocFont(ff_Share_Bold, TempFenster.textBoxSollwert, 24);
				AllocFont(ff_Share_Bold, TempFenster.listBoxAlarme, 9.75F);
				AllocFont(ff_Share_Bold, TempFenster.textBoxProcess, 27.75F);
				AllocFont(ff_Share_Bold, TempFenster.labelStellgrad, 12);
				AllocFont(ff_Share_Bold, TempFenster.buttonKonfiguration, 12);
				AllocFont(ff_Share_Bold, TempFenster.buttonEinAus, 9.75F);
				AllocFont(ff_Share_Bold, TempFenster.textBoxStrom, 14.25F);
				AllocFont(ff_Share_Bold, TempFenster.labelStrom, 12);
				AllocFont(ff_Share_Bold, TempFenster.textBoxStellgrad, 14);

                // Zeichne das Panel auf das "Hauptfenster"
                panelMitte.Controls.Add(TempFenster);
            }
            // Folgende Controls entfernen um die Fensterfläche zu schonen
			panelKopfZeile.Controls.Remove(labelGeraeteID);
			// Header controls of the configuration view are taken out of panelKopfZeile (removed,
			// not disposed). The second-setpoint button and the visualisation title box are put in
			// their place.
			panelKopfZeile.Controls.Remove(textBoxHaupt);
			panelKopfZeile.Controls.Remove(labelKonf);
			panelKopfZeile.Controls.Remove(textBoxNameRegler);


            // The controller name is carried over from the configuration header box into the
            // visualisation header.
            textBoxProzessVisualisierung.Text = textBoxNameRegler.Text;
            panelKopfZeile.Controls.Add(buttonSollwert2);
            panelKopfZeile.Controls.Add(textBoxProzessVisualisierung);

            // buttonEnter ist hier unsichtbar, Enter geht an das Sollwertfeld der Zone
            this.AcceptButton = null;
            // The toolbar and menu now offer only the way back to configuration, and reading the
            // controller is disabled while the process view is shown.
            toolStripButtonKonfiguration.Visible = true;
            toolStripButtonVisualisierung.Visible = false;
            
            ToolStripMenuItemKonfiguration.Enabled = true;
            ToolStripMenuItemProzessvisualisierung.Enabled = false;

            ToolStripButtonReglerLesen.Enabled = false;
            
            // The current form size is stored before the form is resized to fit the zone grid.
            IniSavePara.HauptfensterSize = this.Size;
            // Ermittle die Fenstergröße passend zum gewählten Regler / anzahl Zonen
            EinFenster DummyFenster = new EinFenster();

            // The width counts only occupied columns, so 3 zones give a form 3 windows wide
            // instead of 4.
            int BelegteSpalten = MaxZonen;
            if (BelegteSpalten > MaxSpalten)
            {
                BelegteSpalten = MaxSpalten;
            }

            // Width uses at most MaxSpalten windows. The row count (MaxZonen + MaxSpalten - 1) /
            // MaxSpalten rounds up to whole rows. For example, 6 zones in 4 columns give
            // (6+3)/4 = 2 rows, 5 zones give (5+3)/4 = 2 rows, and 1 zone gives 1 row.
            this.Size = new System.Drawing.Size(BelegteSpalten * (DummyFenster.Size.Width + 5) + 20,
                                               (MaxZonen + MaxSpalten - 1)/ (MaxSpalten) * (DummyFenster.Size.Height + 10) + 160);



            // The overview initialisation is queued only when a controller is attached; otherwise
            // the windows stay as created until setzeZone fills them.
            if (ReglerAktAngeschlossen != null)
            {
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_DATEN_UEBERSICHT_INIT, 0, 0, 0, null, 0));
            }


			// buttonVisKonf now offers the switch back to the configuration view.
			buttonVisKonf.Text = LocRM.GetString("StrKonfiguration");

        }



        /// <summary>
        /// Adds or removes one text in a zone's alarm list, based on Zonenliste[Zone].Status_Alarm.
        /// The text is shown when the bits selected by StatusByteMaske equal StatusByte exactly, so
        /// the mask can require some bits to be clear. With StatusByte ALARM_1_AKTIV and mask
        /// ALARM_1_AKTIV|AL1_UNTERTEMPERATUR, the entry appears only when alarm 1 is set and the
        /// low flag is not. Adding a text removes "Status OK" and never creates a duplicate entry.
        /// </summary>
        private void EintragSetzen(int Zone, UInt16 StatusByte, ref EinFenster TempFenster, string Meldung, UInt16 StatusByteMaske = 0)
        {
            // A mask of 0 (the default) means the StatusByte bits themselves are tested, so a
            // literal mask of 0 cannot be requested.
            if (StatusByteMaske == 0)
            {
                StatusByteMaske = StatusByte;
            }

            // When StatusByte holds several bits and the default mask is used, all of those bits
            // must be set, as with ALARM_1_AKTIV|AL1_UNTERTEMPERATUR.
            if ((Zonenliste[Zone].Status_Alarm & StatusByteMaske) == StatusByte)
            {
                TempFenster.listBoxAlarme.Items.Remove("Status OK");

                if (!TempFenster.listBoxAlarme.Items.Contains(Meldung))
                {
                    TempFenster.listBoxAlarme.Items.Add(Meldung);
                }
            }
            else
            {
                // Once the condition no longer holds the text is removed. "Status OK" is not
                // restored here; setzeZone adds it after all entries have been checked.
                if (TempFenster.listBoxAlarme.Items.Contains(Meldung))
                {
                    TempFenster.listBoxAlarme.Items.Remove(Meldung);
                }
            }
        }

        /// <summary>
        /// Builds the alarm 1 or alarm 2 text from the configured alarm type, then adds or removes
        /// it the way EintragSetzen does. Any StatusByte other than ALARM_1_AKTIV is treated as
        /// alarm 2. Controllers flagged R4000_New_V2020 keep one configuration per zone; others use
        /// one value for all zones.
        /// </summary>
        private void EintragAlarmSetzen(int Zone, UInt16 StatusByte, ref EinFenster TempFenster)
        {
            UInt16 TempAlarmKonfig;
            string TempString = "Alarm";

            if (StatusByte == STATUSW.ALARM_1_AKTIV)
            {
                TempString = TempString + " 1: ";
                if (Regler.R4000_New_V2020)
                {
                    TempAlarmKonfig = Regler.Alarm1Konfig[Zone];
                }
                else
                {
                    TempAlarmKonfig = Regler.Alarm1Konf;
                }
            }
            else
            {
                TempString = TempString + " 2: ";
                if (Regler.R4000_New_V2020)
                {
                    TempAlarmKonfig = Regler.Alarm2Konfig[Zone];
                }
                else
                {
                    TempAlarmKonfig = Regler.Alarm2Konf;
                }
            }

            // Configuration codes map to a short English text after the "Alarm n: " prefix; for
            // example, code 4 on alarm 1 gives "Alarm 1: Temp Low". Code 0 clears the whole text,
            // and a code not listed keeps only the prefix.
            switch (TempAlarmKonfig)
            {
                case 0:     // Inaktiv
                    TempString = "";
                    break;

                case 1:     // Obertemperatur   
                    TempString = TempString + "Temp High";
                    break;

                case 2:     // Obertemperatur   
                    TempString = TempString + "Temp High";
                    break;

                case 3:     // im Fenster       
                    TempString = TempString + "Temp OK";
                    break;

                case 4:     // Untertemperatur  
                    TempString = TempString + "Temp Low";
                    break;

                case 5:     // Untertemperatur  
                    TempString = TempString + "Temp Low";
                    break;

                case 6:     // außerhalb des Fensters   
                    TempString = TempString + "Temp Out";
                    break;

                case 7:
                    TempString = TempString + "Temp High";
                    break;

                case 8:     // Stromalarm Obergrenze    
                    TempString = TempString + "Current High";
                    break;

                case 9:     // Stromalarm Untergrenze   
                    TempString = TempString + "Current Low";
                    break;
            }


            // Unlike the R4000 entries, this tests only the single alarm bit with no mask, so the
            // text does not depend on a direction bit.
            if ((Zonenliste[Zone].Status_Alarm & StatusByte) == StatusByte)
            {
                TempFenster.listBoxAlarme.Items.Remove("Status OK");

                if (!TempFenster.listBoxAlarme.Items.Contains(TempString))
                {
                    TempFenster.listBoxAlarme.Items.Add(TempString);
                }
            }
            else
            {
                if (TempFenster.listBoxAlarme.Items.Contains(TempString))
                {
                    TempFenster.listBoxAlarme.Items.Remove(TempString);
                }
            }

        }



        /// <summary>
        /// Repaints one zone's window from Zonenliste[Zone] and the connection state. The window is
        /// taken by its position in panelMitte, so the zone index must match the order in which the
        /// windows were added. When online it sets texts, colors and the toggle buttons' On flags
        /// from Status_Alarm; when offline it blanks the values and shows "Offline".
        /// </summary>
        private void setzeZone(int Zone)
        {
            // Nothing is updated unless the process view has been built and flagged active.
            if (IniSavePara.VisualisierungAktiv == true)
            {
                try
                {

                    // Fenster der Zone aus dem Panel holen
                    EinFenster TempFenster = (EinFenster)panelMitte.Controls[Zone];

                    // zweiter Sollwert Button setzen
                    if (ReglerOnline == true)
                    {
                        // buttonSollwert2 is shared by all zones, so it is repainted only during
                        // the call for zone 0.
                        if (Zone == 0)
                        {
                            if (Sollwert2Aktiv == true)
                            {
                                buttonSollwert2.BackColor = Color.Orange;
                                buttonSollwert2.ForeColor = Color.Black;
                            }
                            else
                            {
                                buttonSollwert2.BackColor = PAN.Blau;
                                buttonSollwert2.ForeColor = Color.White;
                            }
                        }

                        // The tag's On flag is synced with the controller's ZONE_AUS bit on every
                        // refresh. The next click on the on/off button therefore sends the
                        // opposite of the device's reported state, not of the last click.
                        TagClass TempTagClass   = (TagClass)TempFenster.buttonEinAus.Tag;
                        if ((Zonenliste[Zone].Status_Alarm & STATUSW.ZONE_AUS) == STATUSW.ZONE_AUS)
                        {
                            TempTagClass.On = false;
                            TempFenster.buttonEinAus.BackColor = Color.MidnightBlue;
                        }
                        else
                        {
                            TempTagClass.On = true;
                            TempFenster.buttonEinAus.BackColor = PAN.Blau;
                        }

                        // Alarmbyte bearbeiten
                        if ((Zonenliste[Zone].Status_Alarm & STATUSW.ZONE_AUS) == STATUSW.ZONE_AUS)
                        {
                            // A switched-off zone shows only "Off"; every other entry, including
                            // alarms, is dropped.
                            TempFenster.listBoxAlarme.Items.Clear();
                            TempFenster.listBoxAlarme.Items.Add("Off");
                        }
                        else
                        {
                            // Leftover "Off" or "Offline" entries from an earlier refresh are
                            // removed before the status entries are recomputed, so the empty-list
                            // test below can add "Status OK".
                            TempFenster.listBoxAlarme.Items.Remove("Off");
                            TempFenster.listBoxAlarme.Items.Remove("Offline");

                            EintragSetzen(Zone, STATUSW.OPT_AKTIV, ref TempFenster, LocRM.GetString("StrOptimierung"));
                            EintragSetzen(Zone, STATUSW.SP2_AKTIV, ref TempFenster, LocRM.GetString("StrSollwert2"));
                            EintragSetzen(Zone, STATUSW.OPT_ERROR, ref TempFenster, LocRM.GetString("StrOptFehler"));
                            EintragSetzen(Zone, STATUSW.RAMPE_AKTIV, ref TempFenster, LocRM.GetString("StrRampeAktiv"));
                            EintragSetzen(Zone, STATUSW.FUEHLER_FEHLER, ref TempFenster, LocRM.GetString("StrFuehlerfehler"));
                            EintragSetzen(Zone, STATUSW.SYSTEMFEHLER, ref TempFenster, LocRM.GetString("StrSystemFehler"));


                            // R4000-class controllers report the alarm direction in separate bits.
                            // For each limit, a low entry appears when both the alarm bit and its
                            // low bit are set, and an over entry when the alarm bit is set without
                            // the low bit. At most one of the two shows per limit.
                            if (Regler.ReglerTyp / 100 == 40)       /* R4000 */
                            {

                                EintragSetzen(Zone, (UInt16)(STATUSW.ALARM_1_AKTIV | STATUSW.AL1_UNTERTEMPERATUR), ref TempFenster, LocRM.GetString("StrGrenzwert1") + ": " + LocRM.GetString("StrTempLow"));
                                EintragSetzen(Zone, (STATUSW.ALARM_1_AKTIV), ref TempFenster, LocRM.GetString("StrGrenzwert1") + ": " + LocRM.GetString("StrTempOver"), (UInt16)(STATUSW.ALARM_1_AKTIV | STATUSW.AL1_UNTERTEMPERATUR));

                                EintragSetzen(Zone, (UInt16)(STATUSW.ALARM_2_AKTIV | STATUSW.AL2_UNTERTEMPERATUR), ref TempFenster, LocRM.GetString("StrGrenzwert2") + ": " + LocRM.GetString("StrTempLow"));
                                EintragSetzen(Zone, (STATUSW.ALARM_2_AKTIV), ref TempFenster, LocRM.GetString("StrGrenzwert2") + ": " + LocRM.GetString("StrTempOver"), (UInt16)(STATUSW.ALARM_2_AKTIV | STATUSW.AL2_UNTERTEMPERATUR));

                                EintragSetzen(Zone, STATUSW.AL_STROM_ZU_KLEIN, ref TempFenster, LocRM.GetString("StrStromalarm"));
                            }
                            else
                            {
                                // Other controller types are handled without the direction bits,
                                // so the alarm text comes from the configured alarm type instead.
                                EintragAlarmSetzen(Zone, STATUSW.ALARM_1_AKTIV, ref TempFenster);
                                EintragAlarmSetzen(Zone, STATUSW.ALARM_2_AKTIV, ref TempFenster);
                            }
                            EintragSetzen(Zone, STATUSW.DURCHLEGIERUNG, ref TempFenster, LocRM.GetString("StrDurchlegierung"));

                            // "Status OK" appears only when no entry at all remains after the
                            // checks.
                            if (TempFenster.listBoxAlarme.Items.Count == 0)
                            {
                                TempFenster.listBoxAlarme.Items.Add("Status OK");
                            }
                        }


                        // Sollwert setzen
                        if (TempFenster.textBoxSollwert.Focused == false)
                        {
                            // This point is reached only while the setpoint box has no focus, so a
                            // value the user is typing is not replaced by the next refresh.
                            if ((Zonenliste[Zone].Status_Alarm & STATUSW.ZONE_AUS) == STATUSW.ZONE_AUS)
                            {
								TempFenster.textBoxSollwert.Text = "OFF";
							}
                            else
                            {
                                TempFenster.textBoxSollwert.Text = FormatierteAusgabe(Zonenliste[Zone].SollWert1, Zonenliste[Zone].Exponent);
                            }
                        }

                        // Istwert setzen

                        if (((Zonenliste[Zone].Status_Alarm & STATUSW.EXP_AKTIV) == STATUSW.EXP_AKTIV) || (Zonenliste[Zone].Exponent >= 1))
                        {
                            // Process-value scaling depends on the exponent. With EXP_AKTIV or an
                            // exponent of 1 or more, the raw value is passed on, multiplied by 10
                            // for exponent 2; otherwise it is divided by 10. For example, a raw
                            // 123 with exponent 2 reaches FormatierteAusgabe as 1230.
                            if ( Zonenliste[Zone].Exponent == 2 ) {
                                TempFenster.textBoxProcess.Text = FormatierteAusgabe((short)(Zonenliste[Zone].IstWert * 10), Zonenliste[Zone].Exponent);
                            } else {
                                TempFenster.textBoxProcess.Text = FormatierteAusgabe(Zonenliste[Zone].IstWert, Zonenliste[Zone].Exponent);
                            }
                        }
                        else
                        {
                            // Dividing before the cast drops the last digit, so a raw 259 with
                            // exponent 0 and no EXP_AKTIV reaches FormatierteAusgabe as 25.
                            TempFenster.textBoxProcess.Text = FormatierteAusgabe((short)(Zonenliste[Zone].IstWert / 10), Zonenliste[Zone].Exponent);
                        }


                        if ((Zonenliste[Zone].Status_Alarm & STATUSW.ZONE_AUS) == STATUSW.ZONE_AUS)
                        {
                            // The process value is gray when the zone is off, red on a sensor
                            // error and white otherwise; the off state takes precedence over the
                            // sensor error.
                            TempFenster.textBoxProcess.ForeColor = Color.DimGray;
                        }
                        else
                        {
                            if ((Zonenliste[Zone].Status_Alarm & STATUSW.FUEHLER_FEHLER) != 0)
                            {
                                TempFenster.textBoxProcess.ForeColor = Color.Red;
                            }
                            else
                            {
                                TempFenster.textBoxProcess.ForeColor = Color.White;
                            }
                        }


                        // Listbox für Alarme einfärben
                        if ((Zonenliste[Zone].Status_Alarm & STATUSW.ZONE_AUS) == STATUSW.ZONE_AUS)
                        {
                            TempFenster.listBoxAlarme.BackColor = Color.Black;
                            TempFenster.listBoxAlarme.ForeColor = Color.White;
                        }
                        else
                        {
                            // Fault bits take precedence over mode bits. Any of these turns the
                            // list red even when optimisation, ramp or setpoint 2 is also active;
                            // those modes alone give orange.
                            if ((Zonenliste[Zone].Status_Alarm & (STATUSW.ALARM_1_AKTIV | STATUSW.ALARM_2_AKTIV | STATUSW.AL_STROM_ZU_KLEIN | STATUSW.FUEHLER_FEHLER | STATUSW.DURCHLEGIERUNG | STATUSW.OPT_ERROR | STATUSW.SYSTEMFEHLER)) != 0)
                            {
                                TempFenster.listBoxAlarme.BackColor = Color.Red;
                                TempFenster.listBoxAlarme.ForeColor = Color.Black;
                            }
                            else
                            {
                                if ((Zonenliste[Zone].Status_Alarm & (STATUSW.OPT_AKTIV | STATUSW.RAMPE_AKTIV | STATUSW.SP2_AKTIV)) != 0)
                                {
                                    TempFenster.listBoxAlarme.BackColor = Color.Orange;
                                    TempFenster.listBoxAlarme.ForeColor = Color.Black;
                                }
                                else
                                {
                                    TempFenster.listBoxAlarme.BackColor = Color.Black;
                                    TempFenster.listBoxAlarme.ForeColor = Color.White;
                                }
                            }
                        }


                        // buttonOpt einfärben 
                        TempTagClass = (TagClass)TempFenster.buttonOpt.Tag;
                        // The optimisation button's On flag follows OPT_AKTIV, so buttonOpt_Click
                        // toggles from the controller's reported state.
                        if ((Zonenliste[Zone].Status_Alarm & STATUSW.OPT_AKTIV) == STATUSW.OPT_AKTIV)
                        {
                            TempTagClass.On = true;
                            TempFenster.buttonOpt.BackColor = Color.Orange;
                            TempFenster.buttonOpt.ForeColor = Color.Black;
                        }
                        else
                        {
                            TempTagClass.On = false;
                            TempFenster.buttonOpt.BackColor = PAN.Blau;
                            TempFenster.buttonOpt.ForeColor = Color.White;
                        }

                        // buttonAlarmeZuruecksetzen einfärben
                        TempTagClass = (TagClass)TempFenster.buttonAlarmeZuruecksetzen.Tag;
                        // The reset button is highlighted only for optimisation errors and system
                        // errors, not for limit alarms.
                        if ((Zonenliste[Zone].Status_Alarm & (STATUSW.OPT_ERROR | STATUSW.SYSTEMFEHLER)) != 0)
                        {
                            TempFenster.buttonAlarmeZuruecksetzen.BackColor = Color.Red;
                            TempFenster.buttonAlarmeZuruecksetzen.ForeColor = Color.White;
                        }
                        else
                        {
                            TempFenster.buttonAlarmeZuruecksetzen.BackColor = PAN.Blau;
                            TempFenster.buttonAlarmeZuruecksetzen.ForeColor = Color.White;
                        }



                        // textBoxStellgrad
                        TempFenster.textBoxStellgrad.Text = Zonenliste[Zone].StellGrad.ToString() + " %";
                        // The current is always formatted with exponent 1, whatever the zone's own
                        // exponent is.
                        TempFenster.textBoxStrom.Text = FormatierteAusgabe(Zonenliste[Zone].StromIstwert, 1) + " A";
                    }
                    else
                    {
                        // When offline, the list, setpoint, process value, output and current are
                        // blanked and the buttons return to their default colors; the On flags
                        // keep their last values.
                        TempFenster.listBoxAlarme.Items.Clear();
                        TempFenster.listBoxAlarme.Items.Add("Offline");

                        // Sollwert löschen
                        TempFenster.textBoxSollwert.Text = "";

                        // Istwert löschen
                        TempFenster.textBoxProcess.Text = "";

                        // Listbox für Alarme einfärben
                        TempFenster.listBoxAlarme.BackColor = Color.Black;
                        TempFenster.listBoxAlarme.ForeColor = Color.White;

                        // Optimierung einfärben
                        TempFenster.buttonOpt.BackColor = PAN.Blau;
                        TempFenster.buttonOpt.ForeColor = Color.White;

                        // Farbe des Alarmreset Button
                        TempFenster.buttonAlarmeZuruecksetzen.BackColor = PAN.Blau;
                        TempFenster.buttonAlarmeZuruecksetzen.ForeColor = Color.White;

                        TempFenster.textBoxStellgrad.Text = "";

                        TempFenster.textBoxStrom.Text = "";
                    }

                }
                catch (Exception ex)
                {
                    // Any exception, such as a zone index beyond the windows in panelMitte or a
                    // tag of another type, is shown in a message box instead of leaving the
                    // method.
                    MessageBox.Show(ex.Message);
                }
            }
        }


        /// <summary>
        /// Toggles a zone on or off using the zone in its button tag. The licence check and
        /// permission level come first, and either can end the handler. The request is then queued
        /// through ReglerEinAus, and the tag and color change at once, before the controller
        /// confirms; setzeZone later overwrites both from ZONE_AUS.
        /// </summary>
        private void buttonEinAus_Click(object sender, EventArgs e)
        {
            Button TempButtonSender = (Button)sender;
            TagClass TempTagClass = (TagClass)TempButtonSender.Tag;

            int Zone = TempTagClass.Zone;


            if (!ReglerFreigeschaltet())
                return;

            // Levels below ST1 may view but not change anything. The same gate guards every write
            // handler in this file, but buttonKonfiguration_Click does not check it.
            if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
            {
                MessageBox.Show(LocRM.GetString("StrEingabeGesperrt"));
                return;
            }

            // On means the zone is currently running, so a click sends false (off) and the next
            // click sends true.
            if (TempTagClass.On == true)
            {
                ReglerEinAus(Zone, false, this.Regler);
                TempTagClass.On = false;
                TempButtonSender.BackColor = System.Drawing.SystemColors.ControlDark;
            }
            else
            {
                ReglerEinAus(Zone, true, this.Regler);
                TempTagClass.On = true;
                TempButtonSender.BackColor = System.Drawing.SystemColors.Control;
            }
        }


        /// <summary>
        /// Opens the modal configuration dialog for one zone, but only while the controller is
        /// online. The zone number is stored in ZoneKonfig, and a load request for that zone is
        /// queued before ShowDialog. The request is therefore already pending when the dialog
        /// opens.
        /// </summary>
        public void buttonKonfiguration_Click(object sender, EventArgs e)
        {
            if (ReglerOnline)
            {
                Button TempButtonSender = (Button)sender;
                TagClass TempTagClass = (TagClass)TempButtonSender.Tag;

                int Zone = TempTagClass.Zone;

                // The dialog title, ZoneKonfig and the BW_ZONENKONFIG_LADEN request use the
                // one-based zone number, while the register writes in this file use the
                // zero-based index.
                Zone += 1;

                // Only the licence is checked here; the dialog opens at any permission level.
                if (!ReglerFreigeschaltet())
                    return;


                FormZone KonfigFenster = new FormZone(this);

                KonfigFenster.Text = LocRM.GetString("StrZone") + Zone.ToString();

                ZoneKonfig = Zone;
                StarteProgressBar();
                panelRechts.Visible = false;
                // The zone travels as a short in the request's last field, while the value and
                // address fields stay 0.
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_ZONENKONFIG_LADEN, 0, 0, 0, null, (short)Zone));
                // ShowDialog blocks this handler until the dialog closes, so InitTreeView runs
                // only afterwards.
                KonfigFenster.ShowDialog();
                InitTreeView();
            }
            else
            {
                MessageBox.Show(LocRM.GetString("StrReglerOffline"));
            }
        }


        /// <summary>
        /// Starts or stops optimisation for one zone by writing 1 or 0 to register 34816 plus the
        /// zero-based zone, for example 34818 for zone index 2. The checks run in this order:
        /// licence, permission level, online state. Only after all three pass are the tag flag and
        /// colors toggled and the write queued.
        /// </summary>
        public void buttonOpt_Click(object sender, EventArgs e)
        {
            Button TempButtonSender = (Button)sender;
            TagClass TempTagClass = (TagClass)TempButtonSender.Tag;

            int Zone = TempTagClass.Zone;

            if (!ReglerFreigeschaltet())
                return;

            if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
            {
                MessageBox.Show(LocRM.GetString("StrEingabeGesperrt"));
                return;
            }

            if (ReglerOnline)
            {
                short wert;

				UInt16 ParaIndex = (UInt16)(Zone + 34816);

                if (TempTagClass.On)
                {
                    wert = 0;
                    TempTagClass.On = false;
                    TempButtonSender.BackColor = Color.Black;
                    TempButtonSender.ForeColor = Color.White;
                }
                else
                {
                    wert = 1;
                    TempTagClass.On = true;
                    TempButtonSender.BackColor = Color.Orange;
                    TempButtonSender.ForeColor = Color.Black;
                }


                // This write goes through BW_DEZENTRALE_DATEN_SCHREIBEN, not through the
                // process-value path used for on/off and setpoints.
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_DEZENTRALE_DATEN_SCHREIBEN, wert, ParaIndex, 0, null, 0));

            }
            else
            {
                MessageBox.Show(LocRM.GetString("StrReglerOffline"));
            }
        }


        /// <summary>
        /// Queues the alarm reset for one zone as the value 32767 written to register 40192 plus
        /// the zero-based zone. It runs the same licence, permission and online checks as
        /// buttonOpt_Click. Nothing changes locally; the colors follow the status bits in
        /// setzeZone.
        /// </summary>
        public void buttonAlarmeLoeschen_Click(object sender, EventArgs e)
        {
            Button TempButtonSender = (Button)sender;
            TagClass TempTagClass = (TagClass)TempButtonSender.Tag;

            int Zone = TempTagClass.Zone;

            if (!ReglerFreigeschaltet())
                return;

            if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
            {
                MessageBox.Show(LocRM.GetString("StrEingabeGesperrt"));
                return;
            }

            if (ReglerOnline)
            {

				UInt16 ParaIndex = (UInt16)(Zone + 40192);

                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_DEZENTRALE_DATEN_SCHREIBEN, 32767, ParaIndex, 0, null, 0));
            }
            else
            {
                MessageBox.Show(LocRM.GetString("StrReglerOffline"));
            }
        }


        /// <summary>
        /// Sends a new setpoint 1 for the box's zone when Enter is released. Every early exit marks
        /// the key as handled and sends TAB. This moves focus out of the box, so setzeZone, which
        /// skips a focused box, can show the controller's value again.
        /// </summary>
        private void textBoxSollwert_KeyUp(object sender, KeyEventArgs e)
        {
            // Wird <ENTER> gedrückt

            if (e.KeyCode == Keys.Return)
            {
                TextBox TempTextBoxSender = (TextBox)sender;
                TagClass TempTagClass = (TagClass)TempTextBoxSender.Tag;

                int Zone = TempTagClass.Zone;

                // When offline, the entry is ignored without a message; the key is still marked as
                // handled below.
                if (ReglerOnline)
                {

                    UInt16 ParaIndex;
                    short wert;

                    try
                    {
                        if (!ReglerFreigeschaltet())
                        {
                            e.Handled= true;
                            SendKeys.Send("{TAB}");
                            return;
                        }


                        if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
                        {
                            MessageBox.Show(LocRM.GetString("StrEingabeGesperrt"));
                            e.Handled = true;
                            SendKeys.Send("{TAB}");
                            return;
                        }


                        // While setpoint 2 is active on this zone, setpoint 1 is not written, and
                        // the message shows the setpoint-2 text.
                        if (( Zonenliste[Zone].Status_Alarm & STATUSW.SP2_AKTIV ) == STATUSW.SP2_AKTIV) {
                            MessageBox.Show(LocRM.GetString("StrSollwert2"));
                            e.Handled = true;
                            SendKeys.Send("{TAB}");
                            return;
                        }

                        string Temptext = TempTextBoxSender.Text;

                        // Replacing '.' with ',' means both "12.5" and "12,5" reach
                        // FormatierteEingabe as "12,5".
                        Temptext = Temptext.Replace('.', ',');
                        wert = FormatierteEingabe(Temptext, Zonenliste[Zone].Exponent);
                    }
                    catch (System.FormatException)
                    {
                        // Text that is not a number leads here, and a value too large for the
                        // result leads to the OverflowException branch. Both keep the entered text
                        // in the box and move the focus on.
                        MessageBox.Show(LocRM.GetString("StrNurZahlen"));
                        e.Handled = true;
                        SendKeys.Send("{TAB}");
                        return;
                    }
                    catch (System.OverflowException)
                    {
                        MessageBox.Show(LocRM.GetString("StrZahlZuGross"));
                        e.Handled = true;
                        SendKeys.Send("{TAB}");
                        return;
                    }

                    // Setpoint 1 registers start at 8448, one per zone: zone index 0 writes 8448
                    // and zone index 3 writes 8451. After a successful send no TAB is sent, so the
                    // box keeps focus and its text stays until the focus leaves.
                    ParaIndex = (UInt16)(Zone + 8448);

                    SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_PROZESSWERT_UEBERTRAGEN, wert, ParaIndex, 0, null, 0));

                }

                // The key is marked as handled whenever Enter was pressed, whether online or not.
                e.Handled = true;
            }
        }
		/* ======================================== */
        private void InitTexteVisualisierung()
        {
            // Refreshes the zone names on the existing windows without rebuilding them; zones
            // without a name in ZonenName keep their current caption. It expects panelMitte to
            // hold at least Regler.Zonenzahl windows in zone order, as the menu handler builds it.
            if (IniSavePara.VisualisierungAktiv)
            {
                for (int i = 0; i < Regler.Zonenzahl; i++)
                {
                    EinFenster TempFenster = (EinFenster)panelMitte.Controls[i];

                    if (Regler.ZonenName.Count > i + 1)
                    {
                        TempFenster.buttonEinAus.Text = Regler.ZonenName[i + 1];
                    } 
                }
            }
        }
		/* ======================================== */
		private bool ReglerFreigeschaltet()
        {
            // Only a controller that has an ident number and LizenzierungOK false is refused;
            // without an ident number every action is allowed. On refusal the message is shown
            // here, so callers just return.
            if (Regler.IdentNummer != null)
            {
                if (!Regler.LizenzierungOK)
                {
                    MessageBox.Show(LocRM.GetString("StrReglerNichtFreigeschaltet"));
                    return false;
                }
            }
            return true;
        }
		/* ======================================== */
		private void buttonSollwert2_Click(object sender, EventArgs e)
        {
            // Toggles setpoint 2 for the whole controller through the single register 53013,
            // writing 0 while Sollwert2Aktiv is set and 1 otherwise. Sollwert2Aktiv itself is not
            // changed here; the button color follows it in setzeZone.
            if (!ReglerFreigeschaltet())
                return;

            if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
            {
                MessageBox.Show(LocRM.GetString("StrEingabeGesperrt"));
                return;
            }

            if (Sollwert2Aktiv)
            {
				UInt16 ParaIndex = 53013;
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_PROZESSWERT_UEBERTRAGEN, 0, ParaIndex, 0, null, 0));
            }
            else
            {
				UInt16 ParaIndex = 53013;
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_PROZESSWERT_UEBERTRAGEN, 1, ParaIndex, 0, null, 0));
            }
        }
		/* ======================================== */
		/* ========= Modbus / UART Routinen ======= */
		/* ======================================== */
		public bool PruefeKommunikation(System.IO.Ports.SerialPort sp, cRegler Re, short RemoteZeit)
        {
            // Each method from here on picks the transport from IniSavePara.TCPAusgewaehlt at the
            // time of the call: TCP_MB without the serial port, or SioMB with it. The sp argument
            // is used only on the serial path.
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                return TCP_MB.PruefeKommunikation(Re, RemoteZeit);
            }
            else
            {
                return SioMB.PruefeKommunikation(sp, Re, RemoteZeit);
            }
        }
		/* ======================================== */
		public cRegler LadeReglerKonfiguration(System.IO.Ports.SerialPort sp, cRegler Re)
        {
            // Returns the cRegler produced by the selected transport.
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                return TCP_MB.LadeReglerKonfiguration(Re);
            }
            else
            {
                return SioMB.LadeReglerKonfiguration(sp, Re);
            }
        }
		/* ======================================== */
		public cRegler InitialisiereParameterListe(System.IO.Ports.SerialPort sp, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                return TCP_MB.InitialisiereParameterListe(Re);
            }
            else
            {
                return SioMB.InitialisiereParameterListe(sp, Re);
            }
        }
		/* ======================================== */
		public cRegler LadeDatensatz(System.IO.Ports.SerialPort sp, cRegler Re, UInt16 StatusAbhaengig, short ZoneX = -1, UInt16 ParaStatus = 0)
        {
            // ZoneX and ParaStatus are forwarded unchanged, including their defaults of -1 and 0.
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                return TCP_MB.LadeDatensatz(Re, StatusAbhaengig, ZoneX, ParaStatus);
            }
            else
            {
                return SioMB.LadeDatensatz(sp, Re, StatusAbhaengig, ZoneX, ParaStatus);
            }
        }
		/* ======================================== */
		public cRegler ScanTexteLesen(System.IO.Ports.SerialPort sp, cRegler Re, UInt16 StatusAbhaengig, short ZoneX = -1, UInt16 ParaStatus = 0)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                return TCP_MB.ScanTexteLesen(Re, StatusAbhaengig, ZoneX, ParaStatus);
            }
            else
            {
                return SioMB.ScanTexteLesen(sp, Re, StatusAbhaengig, ZoneX, ParaStatus);
            }
        }


        /// <summary>
        /// ZoneList is passed on by ref to whichever transport is selected.
        /// </summary>
        public void LadeProzessabbild(System.IO.Ports.SerialPort sp, ref List<cZone> ZoneList, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.LadeProzessabbild(ref ZoneList, Re);
            }
            else
            {
                SioMB.LadeProzessabbild(sp, ref ZoneList, Re);
            }
        }

        public void LadeProzessSollwerte(System.IO.Ports.SerialPort sp, ref List<cZone> ZoneList, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.LadeProzessSollwerte(ref ZoneList, Re);
            }
            else
            {
                SioMB.LadeProzessSollwerte(sp, ref ZoneList, Re);
            }
        }

        public void LadeProzessExponenten(System.IO.Ports.SerialPort sp, ref List<cZone> ZoneList, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.LadeProzessExponenten(ref ZoneList, Re);
            }
            else
            {
                SioMB.LadeProzessExponenten(sp, ref ZoneList, Re);
            }
        }

        /// <summary>
        /// Sollwert2Aktiv is passed by ref, so an assignment made by the transport updates the
        /// caller's variable.
        /// </summary>
        public void LadeParaSollwert2Aktiv(System.IO.Ports.SerialPort sp, cRegler Re,ref bool Sollwert2Aktiv)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.LadeParaSollwert2Aktiv(Re,ref Sollwert2Aktiv);
            }
            else
            {
                SioMB.LadeParaSollwert2Aktiv(sp, Re, ref Sollwert2Aktiv);
            }
        }


        public cRegler LeseAlarmKonfig(System.IO.Ports.SerialPort sp, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                // Controllers flagged R4000_New_V2020 need two reads. The cRegler returned by the
                // first read is passed into the second, and the second's result is returned; other
                // controllers use a single read.
                if (Re.R4000_New_V2020 == true)
                {
                    Re = TCP_MB.LeseAlarmKonfig1New(Re);
                    return TCP_MB.LeseAlarmKonfig2New(Re);
                }
                else
                {
                    return TCP_MB.LeseAlarmKonfig(Re);
                }
            }
            else
            {
                if (Re.R4000_New_V2020 == true)
                {
                    Re = SioMB.LeseAlarmKonfig1New(sp, Re);
                    return SioMB.LeseAlarmKonfig2New(sp, Re);
                }
                else
                {
                    return SioMB.LeseAlarmKonfig(sp, Re);
                }
            }
        }


        /// <summary>
        /// QuellZone and ZielZone are forwarded exactly as given, with no range check at this
        /// level.
        /// </summary>
        public void KopiereZone(System.IO.Ports.SerialPort sp, cRegler Re, short QuellZone, short ZielZone)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.KopiereZone(Re, QuellZone, ZielZone);
            }
            else
            {
                SioMB.KopiereZone(sp, Re, QuellZone, ZielZone);
            }
        }


        /// <summary>
        /// Returns the controller ID text from the selected transport.
        /// </summary>
        public string PruefeReglerID(System.IO.Ports.SerialPort sp, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                return TCP_MB.PruefeReglerID(Re);
            }
            else
            {
                return SioMB.PruefeReglerID(sp, Re);
            }
        }


        /// <summary>
        /// Unlike SchreibeWert below, UebertrageWert passes AlterWert by ref, so the transport can
        /// hand a value back to the caller.
        /// </summary>
        public void UebertrageWert(short wert, UInt16 ParaIndex, System.IO.Ports.SerialPort sp, cRegler Re,ref short AlterWert)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.UebertrageWert(wert, ParaIndex, Re, ref AlterWert);
            }
            else
            {
                SioMB.UebertrageWert(wert, ParaIndex, sp, Re, ref AlterWert);
            }
        }


        public void SchreibeWert(short wert, UInt16 ParaIndex, System.IO.Ports.SerialPort sp, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.SchreibeWert(wert,ParaIndex, Re);
            }
            else
            {
                SioMB.SchreibeWert(wert, ParaIndex,sp, Re);
            }
        }


        /// <summary>
        /// Only the cRegler is passed, so the data to write comes from that object.
        /// </summary>
        public void ParameterSchreiben(System.IO.Ports.SerialPort sp, cRegler Re)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.ParameterSchreiben(Re);
            }
            else
            {
                SioMB.ParameterSchreiben(sp, Re);
            }
		}


    }
}
