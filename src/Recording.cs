/*
 * Shows recorded controller values as a line chart, with saving, printing, zoom reset and a text
 * view. Load creates two series per zone, setpoint then actual value, and a one-second timer
 * appends every record added to the shared list since the last tick, tracked by the counter
 * AnzahlGezeichnet. Which series get points and are enabled follows the two display bitmasks,
 * which AuswahlChartElemente edits. After that dialog closes, all points are cleared and the
 * counter reset, so the next tick redraws the whole list under the new selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Serialization;
using System.Drawing.Printing;

using ModbusTCP;

namespace QuaveFen
{
    public class Recording : Form
    {
        /// <summary>
        /// Settings shared with AuswahlChartElemente and TextStream, which receive this same
        /// reference.
        /// </summary>
        public SaveParameter IniSaveParaLokal;
        /// <summary>
        /// The caller's list reference; the timer, saving, printing and the text view all read it
        /// directly.
        /// </summary>
        private List<cWerteSatz> ReglerSatzLokal;
        /// <summary>
        /// Number of records already drawn. Being static, it is one value for every Recording
        /// instance; it is reset in the constructor and after a line selection.
        /// </summary>
        private static int AnzahlGezeichnet;
        /// <summary>
        /// Controller whose Zonenzahl decides how many series are created.
        /// </summary>
        private cRegler ReglerLokal;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerAktAufzeichnung;
        private Chart chart1;
        private Button buttonOK;
        private CheckBox checkBoxRecordValues;
        private Button buttonPrint;
        private Button buttonZoomZurueck;
        private Splitter splitter2;
        private Panel panelbottom;
        private Panel panel1;
        private Button buttonSave;
        private SaveFileDialog saveFileDialogAufzeichnung;
        private Button buttonLinienWaehlen;
        private PrintDialog printDialog1;
        private PrintDocument printDocument1;
        private PictureBox pictureBox1;
        private Button buttonTextansicht;
        
        
        public Recording()
        {
            InitializeComponent();
        }

        public Recording(SaveParameter IniSaveP, List<cWerteSatz> ReglerSatz, cRegler Re)
        {
            InitializeComponent();
            IniSaveParaLokal = IniSaveP;
            // Informationen aus this.IniSavePara holen
            checkBoxRecordValues.Checked = IniSaveParaLokal.WerteAufzeichnen;

            ReglerSatzLokal = ReglerSatz;

            // Starting at zero makes the timer draw the list from its first record.
            AnzahlGezeichnet = 0;

            timerAktAufzeichnung.Start();

            // Übergabe des aktuellen Reglers
            ReglerLokal = Re;
        }

        private void buttonOK_Click_1(object sender, EventArgs e)
        {
            // Zurückschreiben in die IniSaveList
            IniSaveParaLokal.WerteAufzeichnen = checkBoxRecordValues.Checked;

            Close();
        }

        // Timer-Thread, der die Anzeige aktualisiert
        private void timerAktAufzeichnung_Tick(object sender, EventArgs e)
        {
            // Draws every pending record in one tick: with Count 5 and counter 2, records 2, 3 and
            // 4 are drawn and the counter ends at 5.
            while(AnzahlGezeichnet < ReglerSatzLokal.Count)
            {
                uint u;

                // ParamWerte index i is zone i+1, tested against bit i of both masks.
                for (int i = 0; i < ReglerSatzLokal[AnzahlGezeichnet].ParamWerte.Count; i++)
                {
                    u = (uint)(1 << i);

                    if ((IniSaveParaLokal.SollwertAnzeigenBit & u) == u)
                    {
                        // Exp selects the divisor 1, 10 or 100 for the integer setpoint, so
                        // Sollwert 1234 with Exp 2 plots 12.34. Other Exp values add no setpoint
                        // point. The x value is the record's time stamp as text.
                        switch (ReglerSatzLokal[AnzahlGezeichnet].ParamWerte[i].Exp)
                        {
                            case 0: chart1.Series["Sollwert " + (i + 1).ToString()].Points.AddXY(ReglerSatzLokal[AnzahlGezeichnet].Zeitstempel.ToLongTimeString(), (double)ReglerSatzLokal[AnzahlGezeichnet].ParamWerte[i].Sollwert);
                                break;
                            case 1: chart1.Series["Sollwert " + (i + 1).ToString()].Points.AddXY(ReglerSatzLokal[AnzahlGezeichnet].Zeitstempel.ToLongTimeString(), (double)ReglerSatzLokal[AnzahlGezeichnet].ParamWerte[i].Sollwert / 10);
                                break;
                            case 2: chart1.Series["Sollwert " + (i + 1).ToString()].Points.AddXY(ReglerSatzLokal[AnzahlGezeichnet].Zeitstempel.ToLongTimeString(), (double)ReglerSatzLokal[AnzahlGezeichnet].ParamWerte[i].Sollwert / 100);
                                break;
                        }
                    }
                    if ((IniSaveParaLokal.IstwertAnzeigenBit & u) == u)
                    {
                        // Actual values are divided by 10 whatever Exp says, so 253 plots 25.3.
                        // The lookup by name needs the series created in Load.
                        chart1.Series["Istwert " + (i + 1).ToString()].Points.AddXY(ReglerSatzLokal[AnzahlGezeichnet].Zeitstempel.ToLongTimeString(), (double)ReglerSatzLokal[AnzahlGezeichnet].ParamWerte[i].Istwert / 10);
                    }
                }
                AnzahlGezeichnet++;
            }
        }

        private void Recording_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the timer so no tick adds points while the form closes.
            timerAktAufzeichnung.Stop();
        }

        // Aufzeichnungsdaten
        private void checkBoxRecordValues_CheckedChanged(object sender, EventArgs e)
        {
            // Written at once, so the choice is kept even when the form is closed without OK.
            IniSaveParaLokal.WerteAufzeichnen = checkBoxRecordValues.Checked;
        }


        /// <summary>
        /// The add order places zone k's setpoint series at index 2k and its actual series at 2k+1;
        /// EnableDisableLine depends on this order.
        /// </summary>
        private void Recording_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < ReglerLokal.Zonenzahl; i++)
            {
                chart1.Series.Add("Sollwert " + (i + 1).ToString());
                chart1.Series["Sollwert " + (i + 1).ToString()].ChartType = SeriesChartType.Line;
                chart1.Series["Sollwert " + (i + 1).ToString()].BorderWidth = 2;

                chart1.Series.Add("Istwert " + (i + 1).ToString());
                chart1.Series["Istwert " + (i + 1).ToString()].ChartType = SeriesChartType.Line;
                chart1.Series["Istwert " + (i + 1).ToString()].BorderWidth = 2;
            }
            EnableDisableLine();
        }

        // Chart1 maximiert Zoomzurück
        private void buttonZoomZurueck_Click(object sender, EventArgs e)
        {
            // Any exception from resetting the zoom is ignored.
            try
            {
                chart1.ChartAreas[0].AxisX.ScaleView.ZoomReset();
                chart1.ChartAreas[0].AxisY.ScaleView.ZoomReset();
            }
            catch
            {
            }

        }

        // Aufzeichnung speichern
        private void buttonSave_Click(object sender, EventArgs e)
        {
            saveFileDialogAufzeichnung.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            saveFileDialogAufzeichnung.FilterIndex = 1;
            saveFileDialogAufzeichnung.RestoreDirectory = true;
            saveFileDialogAufzeichnung.Title = "History List";

            if(saveFileDialogAufzeichnung.ShowDialog() == DialogResult.OK)
            {
                Stream outStream;

                // The whole record list is written as XML to the chosen file, which is then
                // closed.
                if((outStream = saveFileDialogAufzeichnung.OpenFile()) != null)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<cWerteSatz>));
                    serializer.Serialize(outStream, ReglerSatzLokal);
                    outStream.Close();
                }
            }
        }

        private void buttonLinienWaehlen_Click(object sender, EventArgs e)
        {
            // The Closed handler runs while ShowDialog is still open. By then the dialog's
            // FormClosing has already rewritten the masks that AuswahlBeendet reads.
            AuswahlChartElemente Ace = new AuswahlChartElemente(IniSaveParaLokal, ReglerLokal.Zonenzahl);
            Ace.Closed += new EventHandler(AuswahlBeendet);
            Ace.ShowDialog();
            Ace.Dispose();
        }

        // Event, was beim Schließen des Fensters AuswahlChartElente passiert
        private void AuswahlBeendet(object sender, EventArgs e)
        {
            // Without clearing, points already drawn for deselected zones would remain. Resetting
            // the counter makes the next tick redraw all records with the new masks.
            AnzahlGezeichnet = 0;
            foreach (Series ein in chart1.Series)
            {
                ein.Points.Clear();
            }

            EnableDisableLine();

        }

        // Nur diese Linien, die in IniSaveParaLokas.AnzeigenBit eingetragen sind anzeigen
        // Je nachdem ob Soll- oder Istwert eins dieser Zahle erhalten
        // Danach kommt dann OR ob es der Soll- oder Istwert sein soll
        private void EnableDisableLine()
        {
            // Even index i is the setpoint and odd index the actual value of zone i/2+1: i = 5
            // gives Zaehler 2, u = 4, tested against IstwertAnzeigenBit for zone 3's actual line.
            uint u;
            int Zaehler;

            // chart1.Series.Count = Anzahl der Sollwerte und Istwerte
            for (int i = 0; i < chart1.Series.Count; i++)
            {
                if(i%2 == 0)
                {
                    Zaehler = i/2;

                    u = (uint)(1<<Zaehler);

                    if((IniSaveParaLokal.SollwertAnzeigenBit & u) == u)
                    {
                        chart1.Series[i].Enabled = true;
                    }
                    else
                    {
                        chart1.Series[i].Enabled = false;
                    }
                }
                else
                {
                    Zaehler = i/2;

                    u = (uint)(1<<Zaehler);

                    if((IniSaveParaLokal.IstwertAnzeigenBit & u) == u)
                    {
                        chart1.Series[i].Enabled = true;
                    }
                    else
                    {
                        chart1.Series[i].Enabled = false;
                    }
                }
            }
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            printDialog1.AllowSomePages = false;

            printDialog1.ShowHelp = true;

            // Verändert den Printername im Prinervorschaufenster
            printDialog1.Document = printDocument1;

            string Dokumentname = "Record";

            // An empty list leaves the document name as plain "Record"; otherwise the first
            // record's time stamp is appended.
            if(ReglerSatzLokal.Count > 0)
            {
                Dokumentname = Dokumentname + "_" + ReglerSatzLokal[0].Zeitstempel.ToString();
            }

            // Voreingestellter ausgabename
            printDocument1.DocumentName = Dokumentname;

            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                printDocument1.Print();
            }
        }

        /// <summary>
        /// Prints one page with fixed positions: title at y 10, date line at 50, the chart in a 750
        /// by 500 rectangle at y 90, footer text at 590. The date shown is the print time, not the
        /// recording time.
        /// </summary>
        private void printDocument1_PrintPage(object sender, PrintPageEventArgs ev)
        {
           
            // Obere temperatur Kurven
            int PosX = 10;
            int PosY = 10;

            Font FontCh = new Font("Arial", 15, FontStyle.Underline);

            ev.Graphics.DrawString("Temperaturverlauf:", FontCh, Brushes.Black, PosX + 50, PosY);

            // Neue Zeile
            PosY += 40;

            ev.Graphics.DrawString("Datum: " + DateTime.Now.ToShortDateString() + "  Uhrzeit: " + DateTime.Now.ToShortTimeString(), FontCh, Brushes.Black, PosX + 50, PosY);

            PosY += 40;

            // Rectangle zum Drucken
            Rectangle Rp = new Rectangle(PosX, PosY, 750, 500);

            // Renders the chart as it currently stands, including zoom and enabled series, into
            // the rectangle on the printer graphics.
            chart1.Printing.PrintPaint(ev.Graphics, Rp);

            // In die Mittel der seite rein
            PosY += 500;

            String PageNr = "printed by EloVision 3 Galrino Industrieelektronik GmbH";

            ev.Graphics.DrawString(PageNr, FontCh, Brushes.Black, PosX + 50, PosY);
            FontCh.Dispose();
        }

        private void buttonTextansicht_Click(object sender, EventArgs e)
        {
            // The text view gets the same settings and list references.
            TextStream TS = new TextStream(IniSaveParaLokal, ReglerSatzLokal);
            // Anzeigen der Messwerte als Textfile
            TS.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer ticks every 1000 ms. User selection is enabled on both axis cursors;
        /// buttonZoomZurueck resets the resulting axis zoom.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ChartArea chartArea1 = new ChartArea();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Recording));
            Legend legend1 = new Legend();
            this.timerAktAufzeichnung = new System.Windows.Forms.Timer(this.components);
            this.chart1 = new Chart();
            this.buttonOK = new Button();
            this.checkBoxRecordValues = new CheckBox();
            this.buttonPrint = new Button();
            this.buttonZoomZurueck = new Button();
            this.splitter2 = new Splitter();
            this.panelbottom = new Panel();
            this.buttonTextansicht = new Button();
            this.buttonLinienWaehlen = new Button();
            this.buttonSave = new Button();
            this.panel1 = new Panel();
            this.pictureBox1 = new PictureBox();
            this.saveFileDialogAufzeichnung = new SaveFileDialog();
            this.printDialog1 = new PrintDialog();
            this.printDocument1 = new PrintDocument();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.panelbottom.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // timerAktAufzeichnung
            // 
            this.timerAktAufzeichnung.Interval = 1000;
            this.timerAktAufzeichnung.Tick += new EventHandler(this.timerAktAufzeichnung_Tick);
            // 
            // chart1
            // 
            this.chart1.BackColor = Color.LightSteelBlue;
            this.chart1.BackGradientStyle = GradientStyle.TopBottom;
            this.chart1.BackSecondaryColor = Color.White;
            chartArea1.AxisX.TitleFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            chartArea1.BackColor = Color.LightSteelBlue;
            chartArea1.BackGradientStyle = GradientStyle.DiagonalLeft;
            chartArea1.BackHatchStyle = ChartHatchStyle.Percent80;
            chartArea1.CursorX.IsUserSelectionEnabled = true;
            chartArea1.CursorY.IsUserSelectionEnabled = true;
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            resources.ApplyResources(this.chart1, "chart1");
            legend1.Alignment = StringAlignment.Center;
            legend1.BackColor = Color.LightSteelBlue;
            legend1.BackGradientStyle = GradientStyle.DiagonalRight;
            legend1.MaximumAutoSize = 30F;
            legend1.Name = "Legend1";
            this.chart1.Legends.Add(legend1);
            this.chart1.Name = "chart1";
            this.chart1.Palette = ChartColorPalette.Bright;
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = Color.FromArgb(51, 130, 179);
            this.buttonOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.ForeColor = Color.White;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click_1);
            // 
            // checkBoxRecordValues
            // 
            resources.ApplyResources(this.checkBoxRecordValues, "checkBoxRecordValues");
            this.checkBoxRecordValues.ForeColor = Color.White;
            this.checkBoxRecordValues.Name = "checkBoxRecordValues";
            this.checkBoxRecordValues.UseVisualStyleBackColor = true;
            this.checkBoxRecordValues.CheckedChanged += new EventHandler(this.checkBoxRecordValues_CheckedChanged);
            // 
            // buttonPrint
            // 
            this.buttonPrint.BackColor = Color.FromArgb(51, 130, 179);
            resources.ApplyResources(this.buttonPrint, "buttonPrint");
            this.buttonPrint.ForeColor = Color.White;
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.UseVisualStyleBackColor = false;
            this.buttonPrint.Click += new EventHandler(this.buttonPrint_Click);
            // 
            // buttonZoomZurueck
            // 
            this.buttonZoomZurueck.BackColor = Color.FromArgb(51, 130, 179);
            resources.ApplyResources(this.buttonZoomZurueck, "buttonZoomZurueck");
            this.buttonZoomZurueck.ForeColor = Color.White;
            this.buttonZoomZurueck.Name = "buttonZoomZurueck";
            this.buttonZoomZurueck.UseVisualStyleBackColor = false;
            this.buttonZoomZurueck.Click += new EventHandler(this.buttonZoomZurueck_Click);
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // panelbottom
            // 
            this.panelbottom.BackColor = Color.FromArgb(0, 0, 75);
            this.panelbottom.Controls.Add(this.buttonTextansicht);
            this.panelbottom.Controls.Add(this.buttonLinienWaehlen);
            this.panelbottom.Controls.Add(this.buttonSave);
            this.panelbottom.Controls.Add(this.splitter2);
            this.panelbottom.Controls.Add(this.buttonZoomZurueck);
            this.panelbottom.Controls.Add(this.buttonPrint);
            this.panelbottom.Controls.Add(this.checkBoxRecordValues);
            this.panelbottom.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelbottom, "panelbottom");
            this.panelbottom.Name = "panelbottom";
            // 
            // buttonTextansicht
            // 
            this.buttonTextansicht.BackColor = Color.FromArgb(51, 130, 179);
            resources.ApplyResources(this.buttonTextansicht, "buttonTextansicht");
            this.buttonTextansicht.ForeColor = Color.White;
            this.buttonTextansicht.Name = "buttonTextansicht";
            this.buttonTextansicht.UseVisualStyleBackColor = false;
            this.buttonTextansicht.Click += new EventHandler(this.buttonTextansicht_Click);
            // 
            // buttonLinienWaehlen
            // 
            this.buttonLinienWaehlen.BackColor = Color.FromArgb(51, 130, 179);
            resources.ApplyResources(this.buttonLinienWaehlen, "buttonLinienWaehlen");
            this.buttonLinienWaehlen.ForeColor = Color.White;
            this.buttonLinienWaehlen.Name = "buttonLinienWaehlen";
            this.buttonLinienWaehlen.UseVisualStyleBackColor = false;
            this.buttonLinienWaehlen.Click += new EventHandler(this.buttonLinienWaehlen_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.BackColor = Color.FromArgb(51, 130, 179);
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.ForeColor = Color.White;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // Recording
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelbottom);
            this.Name = "Recording";
            this.FormClosing += new FormClosingEventHandler(this.Recording_FormClosing);
            this.Load += new EventHandler(this.Recording_Load);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.panelbottom.ResumeLayout(false);
            this.panelbottom.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
