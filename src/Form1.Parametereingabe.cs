/*
 * Builds the navigation tree of the controller's parameter groups and reacts to the background
 * worker finishing a controller read. It also handles editing of the selected grid parameter and
 * drives the cyclic communication. Editing goes through the text box, the up/down buttons with
 * accelerated auto-repeat, the list box and the special-text radio button; all of these funnel
 * into ValidateTextBox. ValidateTextBox keeps Zahlenwert, numericUpDownEinst and the Enter button
 * colour consistent. The editing handlers read the first selected row of dataGridViewRegler for
 * limits, exponent and parameter index. timer3_Tick and ZyklischeBearbeitung track ReglerOnline
 * and ReglerSynchron, which gate writes from buttonEnter, and feed work items into SioQueue for
 * backgroundWorker1.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Xml.Serialization;
using LibraryQuaveFen;

namespace QuaveFen
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Rebuilds the tree only when zone-config mode, the level-status flags or the zone count
		/// differ from the values of the last build. Repeated calls with unchanged state therefore
		/// leave the nodes and the current selection as they are.
		/// </summary>
		public void InitTreeView()
		{
			treeView1.ImageList = imageList2;
            if ((ZonenKonfAktiv != ZonenKonfAktivAlt) || (Regler.EbenenStatus != EbenenStatusAlt)
                                                      || (Regler.Zonenzahl != ReglerZonenZahlAlt))
            {
                // The Alt fields are updated before building, so they always describe the tree now
                // on screen.
                ZonenKonfAktivAlt = ZonenKonfAktiv;
                EbenenStatusAlt = Regler.EbenenStatus;
                ReglerZonenZahlAlt = Regler.Zonenzahl;
                treeView1.Nodes.Clear();
                String Str;

                // Image index for the root controller node, depending on the controller type.
                int imageindex = ErmittleReglerbild(Regler.ReglerTyp);

                // Two layouts: the full controller tree (general node, zones, program controller),
                // or, in zone configuration mode, a tree with only the zone ZoneKonfig as its
                // root.
                if (!ZonenKonfAktiv)
                {
                    treeView1.Nodes.Add(ErzeugeNodeMitTag("KeyAllgemein", "R" + Regler.ReglerTyp.ToString(), 1, imageindex, imageindex));
                    TreeNode nodeRegler = treeView1.Nodes[0];
                    // NamenText entry 0 names the general node and entries 1..n name the zones;
                    // missing entries fall back to localized defaults.
                    if (ZonenTexte.NamenText.Count > 0) Str = ZonenTexte.NamenText[0];
                    else Str = LocRM.GetString("StrAllgemein");
                    nodeRegler.Nodes.Add(ErzeugeNodeMitTag("KeyAllgemein", Str, 1, 1, 1));
                    TreeNode nodeAllgemein = nodeRegler.Nodes[0];
                    // Each set EBENE flag adds one child under the general node, so the order of
                    // these checks is the order of the nodes.
                    if ((Regler.EbenenStatus & EBENE.Schnittstelle) == EBENE.Schnittstelle)
                        nodeAllgemein.Nodes.Add(ErzeugeNodeMitTag("KeySchnittstelle", LocRM.GetString("StrSchnittstellen"), 1, 1, 1));
                    if ((Regler.EbenenStatus & EBENE.Uhr) == EBENE.Uhr)
                        nodeAllgemein.Nodes.Add(ErzeugeNodeMitTag("KeyUhr", LocRM.GetString("StrUhr"), 1, 1, 1));
                    if ((Regler.EbenenStatus & EBENE.Alarm1) == EBENE.Alarm1)
                        nodeAllgemein.Nodes.Add(ErzeugeNodeMitTag("KeyAlarm_1", LocRM.GetString("StrGrenzwert1"), 1, 1, 1));
                    if ((Regler.EbenenStatus & EBENE.Alarm2) == EBENE.Alarm2)
                        nodeAllgemein.Nodes.Add(ErzeugeNodeMitTag("KeyAlarm_2", LocRM.GetString("StrGrenzwert2"), 1, 1, 1));
                    if ((Regler.EbenenStatus & EBENE.StromAlarm) == EBENE.StromAlarm)
                        nodeAllgemein.Nodes.Add(ErzeugeNodeMitTag("KeyStromAlarm", LocRM.GetString("StrStromalarm"), 1, 1, 1));
                    if ((Regler.EbenenStatus & EBENE.Monitoring1) == EBENE.Monitoring1)
                        nodeAllgemein.Nodes.Add(ErzeugeNodeMitTag("KeyMonitoring1", "Monitoring 1", 1, 1, 1));
                    if ((Regler.EbenenStatus & EBENE.Monitoring2) == EBENE.Monitoring2)
                        nodeAllgemein.Nodes.Add(ErzeugeNodeMitTag("KeyMonitoring2", "Monitoring 2", 1, 1, 1));
                    // Zones are numbered from 1 to Zonenzahl and the zone number is passed into
                    // each node. With Zonenzahl 0 no zone nodes are created.
                    for (int i = 1; i <= Regler.Zonenzahl; i++)
                    {
                        if (ZonenTexte.NamenText.Count > i) Str = ZonenTexte.NamenText[i];
                        else Str = LocRM.GetString("StrZone") + i.ToString();
                        nodeRegler.Nodes.Add(ErzeugeNodeMitTag("KeyZone", Str, i, 2, 2));
                        // Nodes[i] is zone i only because the general node sits at index 0 and
                        // each iteration adds exactly one node to nodeRegler.
                        TreeNode nodeZone = nodeRegler.Nodes[i];
 
                        if ((Regler.EbenenStatus & EBENE.Regelparameter) == EBENE.Regelparameter)
                            nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeyRegelparameter", LocRM.GetString("StrRegelparameter"), i, 2, 2));
                        if ((Regler.EbenenStatus & EBENE.Softstart) == EBENE.Softstart)
                            nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeySoftstart", "Softstart", i, 2, 2));
                        if ((Regler.EbenenStatus & EBENE.Alarmwerte) == EBENE.Alarmwerte)
                            nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeyAlarmwerte", LocRM.GetString("StrGrenzwerte"), i, 2, 2));
                        if ((Regler.EbenenStatus & EBENE.Sensor) == EBENE.Sensor)
                            nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeySensor", "Sensor", i, 2, 2));
                    }
                    // The program-controller node is added after all zones, so it is fetched as
                    // the last child.
                    if ((Regler.EbenenStatus & EBENE.Programmregler) == EBENE.Programmregler)
                    {
                        nodeRegler.Nodes.Add(ErzeugeNodeMitTag("KeyProgrammregler", LocRM.GetString("StrProgrammregler"), 1, 1, 1));
                        TreeNode nodePrg = nodeRegler.Nodes[nodeRegler.Nodes.Count - 1];
                        if ((Regler.EbenenStatus & EBENE.ProgrammreglerSchritt) == EBENE.ProgrammreglerSchritt)
                        {
                            // Eight programs with eight steps each. Step keys are numbered across
                            // programs: program 3, step 2 gives (3-1)*8+2 = 18, so step keys run
                            // from 1 to 64.
                            for (int ichPrg = 1; ichPrg <= 8; ichPrg++)
                            {
                                Str = LocRM.GetString("StrProgrammreglerProgramm") + ichPrg.ToString();
                                nodePrg.Nodes.Add(ErzeugeNodeMitTag("KeyProgrammreglerProgramm" + ichPrg.ToString(), Str, 1, 1, 1));
                                TreeNode nodeProgramm = nodePrg.Nodes[nodePrg.Nodes.Count - 1];
                                // Step nodes need the Programm flag in addition to
                                // ProgrammreglerSchritt; without it the program nodes have no
                                // children.
                                if ((Regler.EbenenStatus & EBENE.Programm) == EBENE.Programm)
                                {
                                    for (int ichSchritt = 1; ichSchritt <= 8; ichSchritt++)
                                    {
                                        Str = LocRM.GetString("StrProgrammreglerSchritt") + ichSchritt.ToString();
                                        nodeProgramm.Nodes.Add(ErzeugeNodeMitTag("KeyProgrammreglerSchritt" + ((ichPrg - 1) * 8 + ichSchritt).ToString(), Str, 1, 1, 1));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The single-zone root takes its name from NamenText[ZoneKonfig] when that
                    // entry exists, otherwise from "StrZone" plus the number.
                    if (ZonenTexte.NamenText.Count > ZoneKonfig) Str = ZonenTexte.NamenText[ZoneKonfig];
                    else Str = LocRM.GetString("StrZone") + ZoneKonfig.ToString();
                    treeView1.Nodes.Add(ErzeugeNodeMitTag("KeyZone", Str, ZoneKonfig, 2, 2));
                    TreeNode nodeZone = treeView1.Nodes[0];
                    if ((Regler.EbenenStatus & EBENE.Regelparameter) == EBENE.Regelparameter)
                        nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeyRegelparameter", LocRM.GetString("StrRegelparameter"), ZoneKonfig, 2, 2));
                    if ((Regler.EbenenStatus & EBENE.Softstart) == EBENE.Softstart)
                        nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeySoftstart", "Softstart", ZoneKonfig, 2, 2));
                    if ((Regler.EbenenStatus & EBENE.Alarmwerte) == EBENE.Alarmwerte)
                        nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeyAlarmwerte", LocRM.GetString("StrGrenzwerte"), ZoneKonfig, 2, 2));
                    if ((Regler.EbenenStatus & EBENE.Sensor) == EBENE.Sensor)
                        nodeZone.Nodes.Add(ErzeugeNodeMitTag("KeySensor", "Sensor", ZoneKonfig, 2, 2));
                }
            }
		}

		//wenn im BackgroundWorker1 all die Reglerdaten bzw. Parameter geholt worden sind, kann mit den Daten weitergearbeitet werden
		private void InitNeuenRegler(Object sender, RunWorkerCompletedEventArgs e)
		{
			// The version check below and the licence flag both use values available only after
			// this call.
			LadeKopfZeile();	//um den genauen regler typ zu bekommen
			// Swaps the two-digit halves of SoftwareVersion. For example, 4120 gives 20*100 + 41 =
			// 2041, which passes the > 2040 test; 4020 gives 2040, which does not.
			int Version = ((Regler.SoftwareVersion % 100) * 100 + Regler.SoftwareVersion / 100);
			if ((Regler.ReglerTyp >= 4000) && (Version > 2040)) // V2020
				Regler.R4000_New_V2020 = true;
			else
				Regler.R4000_New_V2020 = false;
			// Bit 0 of StatusByte is the licence flag; toolStripButtonReglerSchreiben tests the
			// same bit on the connected controller.
			if ((Regler.StatusByte & 0x01) == 0x01)
                Regler.LizenzierungOK = true;
			else
                Regler.LizenzierungOK = false;
			
			// Alarm1Konfig und Alarm2Konfig initialisieren
			Regler.Alarm1Konfig.Clear();
			// Both alarm lists are refilled with one zero per zone, indices 0 to Zonenzahl-1, so
			// their length matches the newly read zone count.
			Regler.Alarm2Konfig.Clear();
			for (int Zone = 0; Zone < Regler.Zonenzahl; Zone++)
			{
				Regler.Alarm1Konfig.Add(0);
				Regler.Alarm2Konfig.Add(0);
			}
			// Zone parameters are set up before the tree and names are built from them.
			InitZonenParameter();
			// With zero zones, the tree and ZonenName are left untouched.
			if (Regler.Zonenzahl != 0)
			{   // Treeview init 
				InitTreeView();
				// ZonenName needs the general entry plus one per zone (Zonenzahl+1 entries). It is
				// rebuilt completely only when shorter; a longer existing list is kept unchanged.
				if (Regler.ZonenName.Count < Regler.Zonenzahl + 1)
				{   //ZonenName initialisieren  
					Regler.ZonenName.Clear();
					if (ZonenTexte.NamenText.Count > 0) Regler.ZonenName.Add(ZonenTexte.NamenText[0]); else Regler.ZonenName.Add(LocRM.GetString("StrAllgemein"));
					for (int Zone = 1; Zone <= Regler.Zonenzahl; Zone++)								
					{
						if (ZonenTexte.NamenText.Count > Zone) Regler.ZonenName.Add(ZonenTexte.NamenText[Zone]);
						else Regler.ZonenName.Add(LocRM.GetString("StrZone") + Zone.ToString());
					}
				}
			}
			//Button zurücksetzen
			buttonSynchron.Text = LocRM.GetString("StrAsynchron"); 
			// A freshly loaded controller starts as not synchronous; buttonEnter refuses edits
			// until ReglerSynchron is set again.
			buttonSynchron.BackColor = Color.Orange;
			ReglerSynchron = false;

			//solange der Regler eine Lizenzierung benötigt, kommt nach dem Synchronisieren das Lizenzierungs-Form, 
			//falls noch nicht freigegeben wurde (Startparameter)
			if (TCP_MB.LizenzierungAnzeigen && (Regler.IdentNummer != null) && !Regler.LizenzierungOK)
				lizenzToolStripMenuItem_Click(sender, e);

			// When the licence flag of TCP_MB is set, message display is unblocked regardless of
			// whether the licence form was opened.
			if (TCP_MB.LizenzierungAnzeigen)
				MeldungTextBlock = false;	// Eine Meldung darf angezeigt werden.

			if (IniSavePara.VisualisierungAktiv)
				ProzessvisualisierungToolStripMenuItem_Click(sender, e);	//falls die Freigabe kommt, wird automatisch 
			//das Visualisierungsfenster angezeigt
		}

		#region Parameterliste
		// ===========================================================================
		// Parametereingabe
		// ===========================================================================

		
		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ZeigeAn(e.Node); // Hier werden die Formulierungen aufgestellt zum Anzeigen
		}

		//-----------Up-Down-Boxen-----------------------
		private void buttonUp_Click(object sender, System.EventArgs e)
		{
			// Schnellverstellung is counted up by timer2_Tick while the button is held and reset
			// on MouseUp. A nonzero value means auto-repeat has already stepped, so no extra
			// single step is added.
			if (Schnellverstellung == 0)
			{
				short Zahl = Zahlenwert;
				Zahl += 1;
				// Mode 2 clamps an out-of-range value to the row's Max; buttonDown uses mode 1,
				// which clamps to Min.
				ValidateTextBox(Zahl, 2);
			}
		}

		private void buttonDown_Click(object sender, System.EventArgs e)
		{
			if (Schnellverstellung == 0)
			{
				short Zahl = Zahlenwert;
				Zahl -= 1;
				ValidateTextBox(Zahl, 1);
			}
		}

		
		private void textBoxEinst_Validating(object sender, CancelEventArgs e)
		{
			short Zahl = 0;
			// Without a selected row there are no limits to check, so the input is not validated.
			if (dataGridViewRegler.SelectedRows.Count == 0)
				return;
			DataGridViewRow[] rows = new DataGridViewRow[dataGridViewRegler.SelectedRows.Count];
			dataGridViewRegler.SelectedRows.CopyTo(rows, 0);
			// Exp is the decimal exponent that FormatierteEingabe uses to turn the typed text into
			// the stored short.
			short Exp = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Exp].Value);
			short GPIndex = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Index].Value);
			ushort GF_STATUS = Regler.ParameterSatz[GPIndex].Status;
				 
			// If the text equals the special text of a text/number parameter, it is first replaced
			// by its numeric position so that parsing succeeds.
			try
			{
				//wenn Sondertext_zahl = Wert im del_Sond Textfeld, dann wird text in Zahl umgerechnet und gespeichert.
				if (((GF_STATUS & ST_REGLER.ST_TXTZAHL) == ST_REGLER.ST_TXTZAHL) &&
					(textBoxEinst.Text == Regler.ParameterSatz[GPIndex].ParamSatzDaten[AktZone].Sondertext))
					textBoxEinst.Text = Convert.ToString(Regler.ParameterSatz[GPIndex].ParamSatzDaten[AktZone].PosSondertextzeichen);
				Zahl = FormatierteEingabe(textBoxEinst.Text, Exp);
             }
			catch (FormatException)
			{
				// short.MinValue is the sentinel that ValidateTextBox reports as a format error,
				// and short.MaxValue the one for a number too large.
				Zahl = short.MinValue;
			}
			catch (OverflowException)
			{
				Zahl = short.MaxValue;
			}
			// Mode 0 reports an out-of-range or sentinel value and restores the old grid value
			// instead of clamping.
			ValidateTextBox(Zahl, 0);
		}

		/// <summary>
		/// Checks Zahl against the selected row's Min/Max. If it is out of range, mode 0 shows a
		/// message and reverts to the row's ZahlenWert, mode 1 uses Min and mode 2 uses Max. For
		/// example, with Min 0 and Max 100, 101 in mode 2 becomes 100. It then refreshes every view
		/// of the value, so it requires at least one selected row.
		/// </summary>
		private void ValidateTextBox(short Zahl, short min_max_default)
		{
			string FormatierterWert;
			DataGridViewRow[] rows = new DataGridViewRow[dataGridViewRegler.SelectedRows.Count];
			dataGridViewRegler.SelectedRows.CopyTo(rows, 0);
			int Min = Convert.ToInt32(rows[0].Cells[(int)DG_KONF.Min].Value);
			int Max = Convert.ToInt32(rows[0].Cells[(int)DG_KONF.Max].Value);
			short GPIndex = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Index].Value);
			ushort GF_STATUS = Regler.ParameterSatz[GPIndex].Status;

			if ((Zahl < Min) || (Zahl > Max))
			{
				switch (min_max_default)
				{
					case 0:
						string strMeldungText;
						if (Zahl == short.MaxValue)
							strMeldungText = LocRM.GetString("StrZahlZuGross");
						else if (Zahl == short.MinValue)
							strMeldungText = LocRM.GetString("StrFormatFehler");
						else if (Zahl < Min)
							strMeldungText = LocRM.GetString("StrWertKleinerMin");
						else 
							strMeldungText = LocRM.GetString("StrWertGroesserMax");
						System.Windows.Forms.MessageBox.Show(strMeldungText + "\n\n" + LocRM.GetString("StrParameterAufAltenWert"));
						Zahl = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.ZahlenWert].Value);
						break;
					case 1:
						Zahl = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Min].Value);
						break;
					case 2:
						Zahl = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Max].Value);
						break;

				}
			}
			// The text shown is formatted with the row's exponent, while Zahlenwert and
			// numericUpDownEinst keep the raw short.
			FormatierterWert = FormatierteAusgabe(Zahl, Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Exp].Value));
			// Zahlenwert is the starting point for the next button or timer step.
			Zahlenwert = Zahl;
			numericUpDownEinst.Value = Zahl;
			//wenn Sondertext_zahl = Wert im del_Sond Textfeld, dann wird numerischer+formatiert Wert angezeigt
			if (((GF_STATUS & ST_REGLER.ST_TXTZAHL) == ST_REGLER.ST_TXTZAHL)
				&& (Zahlenwert == Regler.ParameterSatz[GPIndex].ParamSatzDaten[AktZone].PosSondertextzeichen))			
			{
				textBoxEinst.Text = Regler.ParameterSatz[GPIndex].ParamSatzDaten[AktZone].Sondertext;
				radioButtonAus.Checked = true;
			}
			else
			{
				textBoxEinst.Text = FormatierterWert;
				radioButtonAus.Checked = false;
			}
			// buttonEnter Button färben, falls die Eingabe andert
			if (numericUpDownEinst.Value != numericUpDownAlterWert.Value)
			{
				buttonEnter.BackColor = ColorAktiv;
				buttonEnter.ForeColor = ColorTextAktiv;
			}
			else
			{
				buttonEnter.BackColor = LibraryQuaveFen.PAN.Blau;
				buttonEnter.ForeColor = Color.White;
			}
		}

		// Schnellverstellung
		private void buttonUp_MouseDown(object sender, MouseEventArgs e)
		{
			// Starts the elapsed-time measure that timer2_Tick uses to allow larger steps.
			TimerDuration.Start();
			// Auto-repeat steps every 300 ms while the button is held.
			timer2_Scanning.Interval = 300;
			timer2_Scanning.Start();
		}

		private void buttonUp_MouseUp(object sender, MouseEventArgs e)
		{
			TimerDuration.Stop();
			timer2_Scanning.Stop();
            Schnellverstellung = 0;
		}

		private void buttonDown_MouseDown(object sender, MouseEventArgs e)
		{
			TimerDuration.Start();
			timer2_Scanning.Interval = 300;
			timer2_Scanning.Start();
		}

		private void buttonDown_MouseUp(object sender, MouseEventArgs e)
		{
			TimerDuration.Stop();
			timer2_Scanning.Stop();
			Schnellverstellung = 0;
		}

		/// <summary>
		/// Steps the value once per tick in the direction of the focused button. After more than 8
		/// ticks and 2000 ms it steps by 10, and after more than 16 ticks and 5000 ms by 100. Large
		/// steps are taken only when the value is already a multiple of that step, so it crawls
		/// there first. For example, 47 counting up goes 48, 49, 50, 60, 70.
		/// </summary>
		private void timer2_Tick(object sender, EventArgs e)
		{
			DataGridViewRow[] rows = new DataGridViewRow[dataGridViewRegler.SelectedRows.Count];
			dataGridViewRegler.SelectedRows.CopyTo(rows, 0);
			short GPIndex = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Index].Value);
            short Zahl;

            // Vorgefundener Sondertext muss angewendet werden.

            if (((Regler.ParameterSatz[GPIndex].Status & ST_REGLER.ST_TXTZAHL) == ST_REGLER.ST_TXTZAHL)
                && (textBoxEinst.Text == Regler.ParameterSatz[GPIndex].ParamSatzDaten[AktZone].Sondertext))
                Zahl = Regler.ParameterSatz[GPIndex].ParamSatzDaten[AktZone].PosSondertextzeichen;
            else
                Zahl = Zahlenwert;

            // The direction is taken from which button has focus, not from which MouseDown started
            // the timer.
            if (buttonUp.Focused)
			{
				Schnellverstellung = (short)(Schnellverstellung + 1);
				if ((Schnellverstellung > 16) && (TimerDuration.ElapsedMilliseconds > 5000) && (Zahl % 100 == 0))
				{ 
					Zahl = (short)(Zahl + 100);
					// Setting the counter to 20 keeps it above 16, so the next tick can take a 100
					// step again.
					Schnellverstellung = 20; // warning nach Wertübernahme soll nicht kommen
				}
				else if ((Schnellverstellung > 8) && (TimerDuration.ElapsedMilliseconds > 2000) && (Zahl % 10 == 0))
				{
					Zahl = (short)(Zahl + 10);
				}
				else
				{
					Zahl = (short)(Zahl + 1);
				}
				ValidateTextBox(Zahl, 2);
			}
			else if (buttonDown.Focused)
			{
				Schnellverstellung = (short)(Schnellverstellung + 1);
				if ((Schnellverstellung > 16) && (TimerDuration.ElapsedMilliseconds > 5000) && (Zahl % 100 == 0))
				{
					Zahl = (short)(Zahl - 100);
					Schnellverstellung = 20; // warning nach Wertübernahme soll nicht kommen
				}
				else if ((Schnellverstellung > 8) && (TimerDuration.ElapsedMilliseconds > 2000) && (Zahl % 10 == 0))
				{
					Zahl = (short)(Zahl - 10);
				}
				else
				{
					Zahl = (short)(Zahl - 1);
				}
				// Counting down clamps to Min via mode 1.
				ValidateTextBox(Zahl, 1);
			}
		}

		#region RadioButtonSondertext
		private void radioButtonAus_CheckedChanged(object sender, EventArgs e)
		{
			// Only acts on becoming checked; unchecking leaves the value unchanged.
			if (radioButtonAus.Checked)
			{
				try
				{
					if (dataGridViewRegler.SelectedRows.Count > 0)
					{
						DataGridViewRow[] rows = new DataGridViewRow[dataGridViewRegler.SelectedRows.Count];
						dataGridViewRegler.SelectedRows.CopyTo(rows, 0);
						short GPIndex = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Index].Value);

						// Selecting the radio button sets the value to the position linked to the
						// special text. Mode 2 clamps it to Max if that position is out of range.
						Zahlenwert = Regler.ParameterSatz[GPIndex].ParamSatzDaten[AktZone].PosSondertextzeichen;

						ValidateTextBox(Zahlenwert, 2);
					}
				}
				catch (Exception ex)
				{
					// Any exception, such as an out-of-range index or numericUpDown value, is
					// shown as a message and the edit is left as it was.
					System.Windows.Forms.MessageBox.Show(ex.Message);
				}
			}
		}
		#endregion RadioButtonSondertext

		private void buttonEnter_Click(object sender, System.EventArgs e)
		{
			// In visualisation mode outside zone configuration, Enter is ignored silently.
			if (IniSavePara.VisualisierungAktiv && !ZonenKonfAktiv)
			{   // Keine Änderungen in der Visualisierung
			}
			else
			{
				// Checks run in order: online, then synchronous, then release level at least ST1.
				// Only when all pass are the parameters sent.
				if (!ReglerOnline)
				{
					MessageBox.Show(LocRM.GetString("StrTxtAsync3") +
						"\n\n" + LocRM.GetString("StrTxtAsync4"),
						LocRM.GetString("StrWarnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else if (!ReglerSynchron)
				{
					MessageBox.Show(LocRM.GetString("StrTxtAsync") + "\n\n" + LocRM.GetString("StrTxtAsync2"),
						LocRM.GetString("StrWarnung"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
					{
						MessageBox.Show(LocRM.GetString("StrEingabeGesperrt"));
					}
					else
					{
						BearbeiteParameter();
						// Resetting the colour lets timer3_Tick resume cyclic reads.
						buttonEnter.BackColor = LibraryQuaveFen.PAN.Blau;
						buttonEnter.ForeColor = Color.White;
					}
				}
			}
		}
		#endregion

		private void listBoxEinst_SelectedIndexChanged(object sender, EventArgs e)
		{
			// List entries map to values starting at the minimum. For example, with numUD_Min 1,
			// index 2 gives value 3.
			numericUpDownEinst.Value = listBoxEinst.SelectedIndex + numUD_Min.Value;
			if (numericUpDownEinst.Value != numericUpDownAlterWert.Value)
			{
				buttonEnter.BackColor = ColorAktiv;
				buttonEnter.ForeColor = ColorTextAktiv;
			}
			else
			{
				buttonEnter.BackColor = LibraryQuaveFen.PAN.Blau;
				buttonEnter.ForeColor = Color.White;
			}
		}

		/// <summary>
		/// Passes a remote time of 0 in visualisation mode and 15 otherwise to PruefeKommunikation,
		/// then mirrors the result in ReglerOnline and returns it.
		/// </summary>
		private bool SetzeOnlineStatus()
		{
			short RemoteZeit;
			if (IniSavePara.VisualisierungAktiv)
				RemoteZeit = 0;
			else
				RemoteZeit = 15;
			if (PruefeKommunikation(SerPort, Regler, RemoteZeit))
			{
				ReglerOnline = true;
				return true;
			}
			else
			{
				ReglerOnline = false;
				return false;
			}
		}
        private void timer3_Tick(object sender, System.EventArgs e)
            {
                // The stop request from SioMB is handled first: it is cleared, the cycle timer
                // stops, both states drop to false, and nothing else runs this tick.
                if (SioMB.timer3_stop)
                {
                    SioMB.timer3_stop = false;
                    timer3_Zykl_Sio.Stop();
                    ReglerOnline = false;
                    ReglerSynchron = false;
                    ZyklischeBearbeitungEnde();
                    return;
                }

			#region Plagegeist Regler- und Zonenparameter
			// The periodic re-read counter advances only when online, synchronous, not editing,
			// allowed by the ini file and not in pure visualisation.
			if (ReglerOnline && ReglerSynchron)
			{
                // regelmäßiges lesen der Parameter (wenn online)
				if (buttonEnter.BackColor != ColorAktiv)	// nicht während eingabe lesen
				{
					if (IniSavePara.AktualisierungParameterErlaubt)		// von Ini-File
					{
						if (!IniSavePara.VisualisierungAktiv || ZonenKonfAktiv)	// damit Aktualisierung bei Visualisierung nicht stört
						{
							timer3_counter++;
						}
					}
					// Once the counter exceeds AktualisierungParameterZeit ticks, it restarts and
					// one read is queued. For example, a setting of 10 queues a read on the 11th
					// counted tick.
					if (timer3_counter > IniSavePara.AktualisierungParameterZeit)
					{
						timer3_counter = 0;
						// For the general node the configuration parameters of zone 0 are read;
						// otherwise all parameters of the active zone are read.
						if (AktAllgemein)		// allgemeine Konfiguration
							SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_1_ZONENWERT_LESEN, 0, 0, ST_REGLER.ST_KONFPAR, null, 0));
						else
							SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_1_ZONENWERT_LESEN, 0, 0, ST_REGLER.ST_EGAL, null, AktZone));
					} // Plagegeist
				}
			} // end: wenn Online oder Synchron

			#endregion Plagegeist

			// When TCP is selected and the connection is lost, pending items are dropped so that
			// the reconnect is the next thing the worker handles.
			if (IniSavePara.TCPAusgewaehlt && !TryToConnect && !TCP_MB.Is_TCP_Connected())
            {   // Durch Abfrage von TCPAusgewaehlt soll bei Einzelbetrieb (rs485) die Verbindung nicht abgefragt werden.
                SioQueue.Clear();
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_TCP_OPEN, 0, 0, 0, null, 0));
                Console.WriteLine("Queue neue Verbindung");
			}
			// A cyclic item is queued only when the queue is empty and the worker is idle.
			if ((SioQueue.Count == 0) && (!backgroundWorker1.IsBusy))
			{
				SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_ZYKLISCH, 0, 0, 0, null, 0));
			}

		} // end timer3_Tick

		/// <summary>
		/// Counts calls in TimerZeitscheibe. While offline, the online state is checked on every
		/// call; while online, only on every 5th (calls 5, 10, 15, …).
		/// </summary>
		private void ZyklischeBearbeitung()
		{
			// -----Plagegeister, damit wir auch erfahren, ob der Anschluss sich evt verändert wurde-----
			TimerZeitscheibe++;
			if (!ReglerOnline || ((TimerZeitscheibe % 5) == 0)) // alle 500ms werden entweder Reglereinstellungen aktualisiert 
			{															// oder beim abgesteckten Regler zyklisch Online/Offline bestimmt
				SetzeOnlineStatus();
				Console.WriteLine("\nSetzeOnlineStatus");
				// On going offline, the synchronous state is remembered so it can be restored if
				// the same controller returns.
				if (ReglerOnlineAlt && !ReglerOnline)
				{   // gerade offline gegangen
					ReglerwarSynchron = ReglerSynchron;
					ReglerSynchron = false;
				}
				else if (!ReglerOnlineAlt && ReglerOnline)	// gerade wieder Online gekommen
				{ 
					// prüfen, ob der Regler noch der gleiche Regler ist, wenn nein, dann Reglerdaten neu lesen
					String Str = PruefeReglerID(SerPort, Regler);
					if ((Str == Regler.IdentNummer))	//wenn die ID-Nummern gleich sind -> alles ok
					{
						if (ReglerwarSynchron)	//wenn es vorher sychnron war, dann darf wieder gelesen werden
							ReglerSynchron = true;
                    }
					else
					{
						SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_KONFIG_LADEN, 0, 0, 0, null, 0));
					}
					// The new ID and online state are stored, and the process image is skipped for
					// this call.
					Regler.IdentNummer = Str;
					ReglerOnlineAlt = ReglerOnline;
					return;
				}
				ReglerOnlineAlt = ReglerOnline;
			} // nur alle 500 ms Parameteraktualisierung oder Online-Testen



			///////////////////////PROZESSABBILD//////////////////
		
			//wenn Regler angeschlossen und freigegeben ist
			if (ReglerOnline && Regler.LizenzierungOK)
			{
				if (IniSavePara.VisualisierungAktiv)
				{
					//Werte werden ständig aktualisiert
					LadeProzessabbild(SerPort, ref Zonenliste, Regler);
					LadeProzessSollwerte(SerPort, ref Zonenliste, Regler);
					LadeParaSollwert2Aktiv(SerPort, Regler, ref Sollwert2Aktiv);
				}
				else if (IniSavePara.WerteAufzeichnen)
				{
					LadeProzessabbild(SerPort, ref Zonenliste, Regler);
					LadeProzessSollwerte(SerPort, ref Zonenliste, Regler);
				}

				//die Werte werden in den Buffer geschrieben
				if (IniSavePara.WerteAufzeichnen)
					UebertrageWerteinBuffer();
			}
		}

		// Regleinhalte schreiben
		private void toolStripButtonReglerSchreiben_Click(System.Object sender, System.EventArgs e)
		{
			// dlg stays None unless one of the mismatch questions is asked. That decides whether
			// the general confirmation is still needed, so at least one Yes/No question always
			// precedes the write.
			DialogResult dlg = DialogResult.None;
			if (!ReglerOnline)
			{
				MessageBox.Show(LocRM.GetString("StrReglerOffline"), LocRM.GetString("StrFehler"));
				return;
			}
			// Bit 0 of the connected controller's StatusByte must be set; an unlicensed controller
			// cannot be written.
			if ((ReglerAktAngeschlossen.StatusByte & 0x01) != 0x01)
			{
				MessageBox.Show(LocRM.GetString("StrReglerNichtFreigeschaltet"), LocRM.GetString("StrFehler"));
				return;
			}
			// A type mismatch is a hard stop. Device info, compatibility index and software
			// version differences only ask, with No as the default button.
			if (Regler.ReglerTyp != ReglerAktAngeschlossen.ReglerTyp)
			{
				MessageBox.Show(LocRM.GetString("StrTypUngleich") +
					"\n\n PC: R" + Regler.ReglerTyp.ToString() + " -> " +
					LocRM.GetString("StrRegler") + ": R" + ReglerAktAngeschlossen.ReglerTyp.ToString(), LocRM.GetString("StrFehler"));
				return;
			}
			// The custom format shows the version as two digit pairs; for example, 4120 becomes
			// "41/20".
			string SoftwarePC = String.Format("{0,4:00/00}",Regler.SoftwareVersion);
			string SoftwareRegler = String.Format("{0,4:00/00}",ReglerAktAngeschlossen.SoftwareVersion);
			if (Regler.TextGeraeteInfo != ReglerAktAngeschlossen.TextGeraeteInfo)
			{
				dlg = MessageBox.Show(LocRM.GetString("StrAusfuehrungUngleich") +
					"\n\n PC: " + Regler.TextGeraeteInfo +
					" -> " + LocRM.GetString("StrRegler") + ": " + ReglerAktAngeschlossen.TextGeraeteInfo +
					"\n\n" + LocRM.GetString("StrFrageTrotzdemUebertragen"), 
					LocRM.GetString("StrWarnung"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, 
					MessageBoxDefaultButton.Button2);
				if (dlg == DialogResult.No)
					return;
			}
			if (Regler.KompIndex != ReglerAktAngeschlossen.KompIndex)
			{
				dlg = MessageBox.Show(LocRM.GetString("StrReglerNichtKompatibel") +
					"\n\n PC: R" + Regler.ReglerTyp.ToString() + ": " + Regler.KompIndex.ToString() +
					" -> " + LocRM.GetString("StrRegler") + ": R" + ReglerAktAngeschlossen.ReglerTyp.ToString() + ": " +
					ReglerAktAngeschlossen.KompIndex.ToString() +
					"\n\n" + LocRM.GetString("StrFrageTrotzdemUebertragen"),
					LocRM.GetString("StrWarnung"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, 
					MessageBoxDefaultButton.Button2);
				if (dlg == DialogResult.No)
					return;
			}
			if (Regler.SoftwareVersion != ReglerAktAngeschlossen.SoftwareVersion)
			{
				dlg = MessageBox.Show(LocRM.GetString("StrSoftwareUnterschiedlich") +
					"\n\n PC: R" + Regler.ReglerTyp.ToString() + " SW-Version: " + SoftwarePC +
					"-> " + LocRM.GetString("StrRegler") + ": R" + ReglerAktAngeschlossen.ReglerTyp.ToString() +
					" SW-Version: " + SoftwareRegler +
					"\n\n" + LocRM.GetString("StrFrageTrotzdemUebertragen"),
					LocRM.GetString("StrWarnung"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
					MessageBoxDefaultButton.Button2);
				if (dlg == DialogResult.No)
					return;
			}
			if (dlg == DialogResult.None)
			{
				dlg = MessageBox.Show(LocRM.GetString("StrPCInhaltWirdUebertragen") +
					"\n\n R" + Regler.ReglerTyp.ToString() +
					" SW-Version: " + SoftwarePC +
					"\n\n" + LocRM.GetString("StrMöchtenSieübertragen"),
					"PC->" + LocRM.GetString("StrRegler"), MessageBoxButtons.YesNo, MessageBoxIcon.Information, 
					MessageBoxDefaultButton.Button2);
				if (dlg == DialogResult.No)
					return;
			}
			
			// The UI is locked and the progress timer started before queuing, so nothing can be
			// changed while all parameters are written.
			ToolStripsDeaktivieren();	//Toolstrips,Menü, Treeview und Tabellenspalten werden deaktiviert
			splitContainerMitte.Enabled = false; //damit man nicht verschieben kann.
			timer4_Progressbar.Start();		//wird während des Übertragens gebraucht.
			
			SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_ALLE_PARAMETER_SCHREIBEN, 0, 0, 0, null, 0));
		}

			/// <summary>
			/// Updates numericUpDownEinst live on each key and recolours the Enter button. It
			/// requires a selected row.
			/// </summary>
			private void textBoxEinst_KeyUp(object sender, KeyEventArgs e)
			{
				DataGridViewRow[] rows = new DataGridViewRow[dataGridViewRegler.SelectedRows.Count];
				dataGridViewRegler.SelectedRows.CopyTo(rows, 0);
				short Exp = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Exp].Value);
				try
				{
					// An unparsable text or a value outside the numericUpDown's range is ignored,
					// leaving the previous value for the comparison below.
					numericUpDownEinst.Value = FormatierteEingabe(textBoxEinst.Text, Exp);
				}
				catch
				{
				}

				// buttonEnter Button färben, falls die Eingabe andert
				if (numericUpDownEinst.Value != numericUpDownAlterWert.Value)
				{
					buttonEnter.BackColor = ColorAktiv;
					buttonEnter.ForeColor = ColorTextAktiv;
				}
				else
				{
					buttonEnter.BackColor = LibraryQuaveFen.PAN.Blau;
					buttonEnter.ForeColor = Color.White;
				}
			}
	}
}
