/*
 * Event handlers of the main window. A timer hands queued background jobs one at a time to
 * backgroundWorker1, and toolbar buttons cancel running Modbus work, print the generated text,
 * toggle recording and switch between the configuration and process views. Selecting a row in
 * dataGridViewRegler shows the matching editor: a text list, zone bit lists, or a numeric field
 * with Min/Max. The bit lists combine their checked zones into numericUpDownEinst, and the Enter
 * button is highlighted while that value differs from numericUpDownAlterWert. Printing keeps
 * stringToPrint and seitenNummer across PrintPage calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Resources;
using LibraryQuaveFen;

namespace QuaveFen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Startet den Backgroundworker mit dem nächsten Auftrag aus SioQueue, sobald er frei ist.
        /// Nur hier werden Aufträge aus der Queue genommen.
        /// </summary>
        private void timer5WorkerStart_Tick(object sender, EventArgs e)
        {
            // IsBusy must be checked first because RunWorkerAsync throws while the worker is still
            // running; a waiting job is taken on a later tick.
            if (!backgroundWorker1.IsBusy && (SioQueue.Count > 0))
            {
                // Every queued entry must be a BW_Object for this cast.
                BW_Object ArgObj = (BW_Object)SioQueue.Dequeue();
                // Die Ende-Routinen setzen nur SioMB.Cancel zurück; ist das geschehen, gilt der
                // Abbruch auch für TCP als erledigt
                if (!SioMB.Cancel)
                {
                    TCP_MB.Cancel = false;
                }
                // The dequeued job becomes the argument of this worker run.
                backgroundWorker1.RunWorkerAsync(ArgObj);
            }
        }

        private void timer4_Tick(object sender, EventArgs e)
        {
            // Works as a running indicator. Example: with range 0..100 and Step 10 the bar goes
            // 10, 20 up to 100, and then back to 0.
            ProgressBar1.PerformStep();
            // Am Ende wieder von vorn
            if (ProgressBar1.Value >= ProgressBar1.Maximum)
            {
                ProgressBar1.Value = ProgressBar1.Minimum;
            }
        }

        /// <summary>
        /// Nach jedem Zyklus (und wenn die Verbindung verloren ging) den Online-Zustand auf
        /// buttonFarbe anzeigen.
        /// </summary>
        public void ZyklischeBearbeitungEnde()
        {
            if (ReglerOnline)
            {
                buttonFarbe.Text = LocRM.GetString("StrReglerOnline");
                buttonFarbe.BackColor = PAN.Blau;
                buttonFarbe.ForeColor = Color.White;
            }
            else
            {
                buttonFarbe.Text = LocRM.GetString("StrReglerOffline");
                buttonFarbe.BackColor = Color.Orange;
                buttonFarbe.ForeColor = Color.Black;
            }
        }

        private void toolStripButtonAbbruch_Click(object sender, EventArgs e)
        {
            // Die Modbus-Routinen prüfen Cancel vor jeder Anfrage und brechen mit
            // UserCancelExeption ab
            SioMB.Cancel = true;
            // TCP_MB is cancelled only when TCP is the selected connection; timer5WorkerStart_Tick
            // clears it again once SioMB.Cancel is back to false.
            if (IniSavePara.TCPAusgewaehlt)
            {
                TCP_MB.Cancel = true;
            }
        }

        // ===========================================================================
        // Eingabefeld aus der gewählten Tabellenzeile füllen
        // ===========================================================================
        private void dataGridViewRegler_SelectionChanged(object sender, EventArgs e)
        {
            // Rows.Clear() in ZeigeAn meldet auch eine Änderung ohne Auswahl
            if (dataGridViewRegler.SelectedRows.Count == 0)
                return;
            // SelectedRows is copied into an array, and only rows[0] is used even when several
            // rows are selected.
            DataGridViewRow[] rows = new DataGridViewRow[dataGridViewRegler.SelectedRows.Count];
            dataGridViewRegler.SelectedRows.CopyTo(rows, 0);
            // Each of these cells must hold a number in Int16 range, or Convert.ToInt16 throws.
            short Min = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Min].Value);
            short Max = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Max].Value);
            short Wert = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.ZahlenWert].Value);
            short Exp = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Exp].Value);
            short GPIndex = Convert.ToInt16(rows[0].Cells[(int)DG_KONF.Index].Value);
            // The Index column links the row to its entry in Regler.ParameterSatz.
            cParameterListe PL = Regler.ParameterSatz[GPIndex];
            ushort GF_STATUS = PL.Status;
            // All flag tests here use (status & flag) == flag, which is true only when that bit is
            // set.
            bool NurLesen = ((GF_STATUS & ST_REGLER.ST_READ_ONLY) == ST_REGLER.ST_READ_ONLY);

            // ZeigeAn wählt nach dem Neuaufbau dieselbe Zeile wieder, wenn der Name noch passt
            AlterParameterName = (string)rows[0].Cells[(int)DG_KONF.Name].Value;

            labelParametername.Text = PL.Name;
            labelParametername.Visible = true;

            // Reihenfolge beachten: alter Wert und Minimum vor der Listenauswahl setzen, weil
            // listBoxEinst_SelectedIndexChanged beide liest
            Zahlenwert = Wert;
            // Reset to 0 for every newly selected parameter.
            Schnellverstellung = 0;
            numericUpDownAlterWert.Value = Wert;
            numericUpDownEinst.Value = Wert;
            numUD_Min.Value = Min;

            // Alles ausblenden, dann nur das Passende einblenden
            listBoxEinst.Visible = false;
            textBoxEinst.Visible = false;
            buttonUp.Visible = false;
            buttonDown.Visible = false;
            radioButtonAus.Visible = false;
            labelMin.Visible = false;
            labelMax.Visible = false;
            // Box k shows bits ErstesBit[k] to ErstesBit[k] + AnzahlBits[k] - 1, so the seven
            // boxes together cover bits 0..15 as 0, 1, 2-3, 4-5, 6-7, 8-11 and 12-15. These arrays
            // must stay in step with the same lists in checkedListBox1_SelectedIndexChanged.
            CheckedListBox[] BitBoxen = { checkedListBox1aa, checkedListBox1ab, checkedListBox1b, checkedListBox2a, checkedListBox2b, checkedListBox3, checkedListBox4 };
            int[] ErstesBit = { 0, 1, 2, 4, 6, 8, 12 };
            int[] AnzahlBits = { 1, 1, 2, 2, 2, 4, 4 };
            for (int k = 0; k < BitBoxen.Length; k++)
            {
                BitBoxen[k].Visible = false;
            }

            if ((GF_STATUS & ST_REGLER.ST_TXTPAR) == ST_REGLER.ST_TXTPAR)
            {
                // Ein Scantext je Wert von Min bis Max; Listenindex 0 ist Min
                listBoxEinst.Items.Clear();
                // Min..Max is inclusive, so Min 0 and Max 3 give four entries.
                for (int w = Min; w <= Max; w++)
                {
                    listBoxEinst.Items.Add(PL.ParamSatzDaten[AktZone].GetScanText((Int16)w));
                }
                // Example: Min 2 and Wert 5 give index 3. A value outside Min..Max leaves the list
                // without a selection.
                ListenIndex = (Int16)(Wert - Min);
                if ((ListenIndex >= 0) && (ListenIndex < listBoxEinst.Items.Count))
                {
                    listBoxEinst.SelectedIndex = ListenIndex;
                }
                listBoxEinst.Enabled = !NurLesen;
                listBoxEinst.Visible = true;
            }
            else if ((GF_STATUS & ST_REGLER.ST_BIT_PARA) == ST_REGLER.ST_BIT_PARA)
            {
                // Ein Eintrag je Zone (Bit n = Zone n+1), nur so weit die Zonenzahl reicht
                for (int k = 0; k < BitBoxen.Length; k++)
                {
                    BitBoxen[k].Items.Clear();
                    // Bits at or beyond Regler.Zonenzahl are skipped. With 3 zones, box 0 gets
                    // zone 1, box 1 gets zone 2, box 2 gets only zone 3, and the rest stay empty.
                    for (int b = ErstesBit[k]; (b < ErstesBit[k] + AnzahlBits[k]) && (b < Regler.Zonenzahl); b++)
                    {
                        int Pos = BitBoxen[k].Items.Add(LocRM.GetString("StrZone") + (b + 1).ToString());
                        // An entry is checked when its bit of Wert is set. Example: Wert 5 (binary
                        // 101) checks zones 1 and 3.
                        BitBoxen[k].SetItemChecked(Pos, (Wert & (1 << b)) == (1 << b));
                    }
                    BitBoxen[k].Enabled = !NurLesen;
                    // Empty boxes are hidden, so fewer zones show fewer lists.
                    BitBoxen[k].Visible = (BitBoxen[k].Items.Count > 0);
                }
            }
            else
            {
                // The limits are formatted with the same exponent as the value shown below.
                labelMin.Text = "Min: " + FormatierteAusgabe(Min, Exp);
                labelMax.Text = "Max: " + FormatierteAusgabe(Max, Exp);
                labelMin.Visible = true;
                labelMax.Visible = true;
                textBoxEinst.Enabled = !NurLesen;
                buttonUp.Enabled = !NurLesen;
                buttonDown.Enabled = !NurLesen;
                textBoxEinst.Visible = true;
                buttonUp.Visible = true;
                buttonDown.Visible = true;
                if ((GF_STATUS & ST_REGLER.ST_TXTZAHL) == ST_REGLER.ST_TXTZAHL)
                {
                    radioButtonAus.Text = PL.ParamSatzDaten[AktZone].Sondertext;
                    radioButtonAus.Enabled = !NurLesen;
                    radioButtonAus.Visible = true;
                }
                // Sondertext anzeigen, wenn der Wert auf dem Sondertextzeichen steht
                if (((GF_STATUS & ST_REGLER.ST_TXTZAHL) == ST_REGLER.ST_TXTZAHL)
                    && (Wert == PL.ParamSatzDaten[AktZone].PosSondertextzeichen))
                {
                    textBoxEinst.Text = PL.ParamSatzDaten[AktZone].Sondertext;
                    radioButtonAus.Checked = true;
                }
                else
                {
                    textBoxEinst.Text = FormatierteAusgabe(Wert, Exp);
                    radioButtonAus.Checked = false;
                }
            }

            // Schreibgeschützte Parameter bekommen keinen Enter-Button, Kopieren nur bei
            // Zonenparametern mit mehr als einer Zone
            buttonEnter.Visible = !NurLesen;
            buttonCopy.Visible = (!PL.ParamAllgemein && (Regler.Zonenzahl > 1));

            // Noch keine Änderung
            numericUpDownEinst.Value = Wert;
            buttonEnter.BackColor = LibraryQuaveFen.PAN.Blau;
            buttonEnter.ForeColor = Color.White;
        }

        /// <summary>
        /// Für alle Bit-Listen (Designer): die angehakten Zonen ergeben den neuen Wert.
        /// </summary>
        private void checkedListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the same bit layout as dataGridViewRegler_SelectionChanged: item i of box k
            // stands for bit ErstesBit[k] + i.
            CheckedListBox[] BitBoxen = { checkedListBox1aa, checkedListBox1ab, checkedListBox1b, checkedListBox2a, checkedListBox2b, checkedListBox3, checkedListBox4 };
            int[] ErstesBit = { 0, 1, 2, 4, 6, 8, 12 };
            int BitWert = 0;
            for (int k = 0; k < BitBoxen.Length; k++)
            {
                for (int i = 0; i < BitBoxen[k].Items.Count; i++)
                {
                    if (BitBoxen[k].GetItemChecked(i))
                    {
                        // Example: zone 1 in box 0 and zone 3 in box 2 checked give 1 | 4 = 5.
                        BitWert |= (1 << (ErstesBit[k] + i));
                    }
                }
            }
            // Bit 15 gesetzt ergibt wie im Regler einen negativen Int16
            numericUpDownEinst.Value = unchecked((Int16)BitWert);
            // Enter is highlighted only while the new value differs from numericUpDownAlterWert,
            // which was set when the row was selected.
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

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the copy dialog closes; the dialog gets this form as its
            // argument.
            CopyDialog Kopieren = new CopyDialog(this);
            Kopieren.ShowDialog();
        }

        private void buttonSynchron_MouseEnter(object sender, EventArgs e)
        {
            // Über MeldungsText, damit displayTime die Meldung stehen lässt
            if (ReglerSynchron)
            {
                MeldungsText = LocRM.GetString("StrSynchron");
            }
            else
            {
                MeldungsText = LocRM.GetString("StrNichtSynchron");
            }
            toolStripStatusLabelStatus.Text = MeldungsText;
        }

        // ===========================================================================
        // Drucken
        // ===========================================================================
        private void toolStripButtonPrint_Click(object sender, EventArgs e)
        {
            ErzeugeDruckBild();
            printFont = new Font("Courier New", 10);
            // Starts at 0 so that the first PrintPage call prints page 1.
            seitenNummer = 0;

            PrintDocument DruckDokument = new PrintDocument();
            DruckDokument.DocumentName = LocRM.GetString("StrDruckbild");
            // The handler is attached to a new document on every click.
            DruckDokument.PrintPage += new PrintPageEventHandler(DruckDokument_PrintPage);
            printDialog1.Document = DruckDokument;
            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                // Print raises PrintPage once per page until HasMorePages is false.
                DruckDokument.Print();
            }
        }

        /// <summary>
        /// Druckt stringToPrint seitenweise; was auf die Seite passt, wird vorn abgeschnitten, bis
        /// nichts mehr übrig ist. Unten steht die Seitennummer.
        /// </summary>
        private void DruckDokument_PrintPage(object sender, PrintPageEventArgs e)
        {
            int charactersOnPage = 0;
            int linesPerPage = 0;
            seitenNummer++;

            // Eine Zeile unten für die Seitennummer freihalten
            float Zeilenhoehe = printFont.GetHeight(e.Graphics);
            // The text area is two lines shorter than the margins, leaving room for the page
            // number. Example: a margin height of 900 and a line height of 15 leave 870 for text.
            RectangleF Textbereich = new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top,
                                                    e.MarginBounds.Width, e.MarginBounds.Height - 2 * Zeilenhoehe);

            // Measuring with the same GenericTypographic format used for drawing makes
            // charactersOnPage match what is actually printed.
            e.Graphics.MeasureString(stringToPrint, printFont, Textbereich.Size, StringFormat.GenericTypographic,
                                     out charactersOnPage, out linesPerPage);
            e.Graphics.DrawString(stringToPrint, printFont, Brushes.Black, Textbereich, StringFormat.GenericTypographic);

            string Fusszeile = "- " + seitenNummer.ToString() + " -";
            float Breite = e.Graphics.MeasureString(Fusszeile, printFont).Width;
            // The footer is centred on the last line inside the margins. Example: a width of 650
            // and a footer 40 wide start 305 to the right of the margin.
            e.Graphics.DrawString(Fusszeile, printFont, Brushes.Black,
                                  e.MarginBounds.Left + (e.MarginBounds.Width - Breite) / 2, e.MarginBounds.Bottom - Zeilenhoehe);

            // Gedruckten Teil entfernen
            stringToPrint = stringToPrint.Substring(Math.Min(charactersOnPage, stringToPrint.Length));

            // If nothing fits, charactersOnPage is 0 and printing stops instead of producing
            // endless empty pages.
            e.HasMorePages = (stringToPrint.Length > 0) && (charactersOnPage > 0);
            if (!e.HasMorePages)
            {
                // Reset so that the next job numbers from 1 again.
                seitenNummer = 0;
            }
        }

        // ===========================================================================
        // Aufzeichnung
        // ===========================================================================
        private void toolStripButtonGraph_Click(object sender, EventArgs e)
        {
            // Image 1 of imageListGraph marks recording as on, image 0 as off.
            IniSavePara.WerteAufzeichnen = !IniSavePara.WerteAufzeichnen;
            if (IniSavePara.WerteAufzeichnen)
            {
                toolStripButtonGraph.Image = imageListGraph.Images[1];
            }
            else
            {
                toolStripButtonGraph.Image = imageListGraph.Images[0];
            }
        }

        private void toolStripMenuItemRecording_Click(object sender, EventArgs e)
        {
            // nicht modal, damit die Aufzeichnung neben dem Hauptfenster mitläuft
            Recording Aufzeichnung = new Recording(IniSavePara, Regler.ZonenWerte, Regler);
            // A new window opens on every click, so several can be open at once.
            Aufzeichnung.Show();
        }

        // ===========================================================================
        // Ansicht wechseln
        // ===========================================================================

        /// <summary>
        /// Zurück von der Prozessvisualisierung zur Konfiguration, Umkehrung von
        /// ProzessvisualisierungToolStripMenuItem_Click.
        /// </summary>
        private void toolStripButtonKonfiguration_Click(object sender, EventArgs e)
        {
            IniSavePara.VisualisierungAktiv = false;

            // Zonenfenster entfernen und die Konfiguration wieder einsetzen
            for (int i = panelMitte.Controls.Count - 1; i >= 0; i--)
                if (panelMitte.Controls[i] is EinFenster) panelMitte.Controls[i].Dispose();
            // Removes whatever else remains, so splitContainerMitte becomes the only child.
            panelMitte.Controls.Clear();
            panelMitte.AutoScroll = false;
            panelMitte.Controls.Add(splitContainerMitte);
            this.AcceptButton = buttonEnter;

            // Kopfzeile wie im Designer
            panelKopfZeile.Controls.Remove(buttonSollwert2);
            panelKopfZeile.Controls.Remove(textBoxProzessVisualisierung);
            panelKopfZeile.Controls.Add(textBoxNameRegler);
            panelKopfZeile.Controls.Add(labelKonf);
            panelKopfZeile.Controls.Add(textBoxHaupt);
            panelKopfZeile.Controls.Add(labelGeraeteID);

            toolStripButtonKonfiguration.Visible = false;
            toolStripButtonVisualisierung.Visible = true;

            ToolStripMenuItemKonfiguration.Enabled = false;
            ToolStripMenuItemProzessvisualisierung.Enabled = true;

            ToolStripButtonReglerLesen.Enabled = true;

            // Fenstergröße der Konfiguration, beim Umschalten auf die Visualisierung gemerkt
            this.Size = IniSavePara.HauptfensterSize;

            buttonVisKonf.Text = LocRM.GetString("StrVisualisierung");
        }

        private void buttonVisKonf_Click(object sender, EventArgs e)
        {
            // Die jeweils nicht gezeigte Ansicht einschalten
            if (panelMitte.Controls.Contains(splitContainerMitte))
            {
                ProzessvisualisierungToolStripMenuItem_Click(sender, e);
            }
            else
            {
                toolStripButtonKonfiguration_Click(sender, e);
            }
        }
    }
}
