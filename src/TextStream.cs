/*
 * Builds a fixed-width text table of the recorded value sets and shows it in a read-only Courier
 * New box, so the columns line up. The table is built once, in the constructor. ErzeugeText makes
 * two passes over the list: the first finds the widest header, and the second writes one line per
 * set, keeping only the zones whose bits are set in the two masks. The form keeps references to
 * the caller's list and settings but does not change them. The text is not rebuilt if the list
 * grows later.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace QuaveFen
{
    /// <summary>
    /// Zeigt die Aufzeichnung als Text: eine Zeile je Messung mit der Uhrzeit, dann Soll- und
    /// Istwert der Zonen, die in SollwertAnzeigenBit bzw. IstwertAnzeigenBit gewählt sind (Bit n =
    /// Zone n+1). Die Werte werden wie im Diagramm von Recording umgerechnet.
    /// </summary>
    public class TextStream : Form
    {
        private SaveParameter IniSaveParaLokal;
        private List<cWerteSatz> ReglerSatzLokal;

        private System.ComponentModel.IContainer components = null;
        private TextBox textBoxWerte;
        private Panel panelUnten;
        private Button buttonOK;

        public TextStream(SaveParameter IniSaveP, List<cWerteSatz> ReglerSatz)
        {
            InitializeComponent();
            IniSaveParaLokal = IniSaveP;
            ReglerSatzLokal = ReglerSatz;

            textBoxWerte.Text = ErzeugeText();
            // Puts the caret at the start, so the box opens at the first line with nothing
            // selected.
            textBoxWerte.SelectionStart = 0;
            textBoxWerte.SelectionLength = 0;
        }

        private string ErzeugeText()
        {
            StringBuilder Inhalt = new StringBuilder();
            uint u;

            // Kopfzeile aus der größten Zonenzahl der Aufzeichnung
            int MaxZonen = 0;
            foreach (cWerteSatz Satz in ReglerSatzLokal)
            {
                if (Satz.ParamWerte.Count > MaxZonen)
                {
                    MaxZonen = Satz.ParamWerte.Count;
                }
            }
            Inhalt.Append("Zeit".PadRight(10));
            for (int i = 0; i < MaxZonen; i++)
            {
                // Example: zone 3 has i = 2 and u = 4, so its column appears when bit 2 of the
                // mask is set.
                u = (uint)(1 << i);
                if ((IniSaveParaLokal.SollwertAnzeigenBit & u) == u)
                {
                    // PadLeft(13) right-aligns each value column in 13 characters, while the time
                    // column is left-aligned in 10.
                    Inhalt.Append(("Sollwert " + (i + 1).ToString()).PadLeft(13));
                }
                if ((IniSaveParaLokal.IstwertAnzeigenBit & u) == u)
                {
                    Inhalt.Append(("Istwert " + (i + 1).ToString()).PadLeft(13));
                }
            }
            // A multiline WinForms TextBox breaks lines only on CRLF, so a plain "\n" would not
            // start a new row.
            Inhalt.Append("\r\n");

            // Eine Zeile je Messung
            foreach (cWerteSatz Satz in ReglerSatzLokal)
            {
                Inhalt.Append(Satz.Zeitstempel.ToLongTimeString().PadRight(10));
                // A set with fewer zones than MaxZonen ends its row early. Its values still sit
                // under the right headings because zones always fill from the left.
                for (int i = 0; i < Satz.ParamWerte.Count; i++)
                {
                    u = (uint)(1 << i);
                    if ((IniSaveParaLokal.SollwertAnzeigenBit & u) == u)
                    {
                        string Sollwert;
                        // Exp gibt die Nachkommastellen des Sollwerts an
                        switch (Satz.ParamWerte[i].Exp)
                        {
                            case 1: Sollwert = string.Format("{0:F1}", (double)Satz.ParamWerte[i].Sollwert / 10);
                                break;
                            case 2: Sollwert = string.Format("{0:F2}", (double)Satz.ParamWerte[i].Sollwert / 100);
                                break;
                            default: Sollwert = Satz.ParamWerte[i].Sollwert.ToString();
                                break;
                        }
                        Inhalt.Append(Sollwert.PadLeft(13));
                    }
                    // Der Istwert hat immer eine Nachkommastelle
                    if ((IniSaveParaLokal.IstwertAnzeigenBit & u) == u)
                    {
                        // Example: Istwert 253 prints as 25.3.
                        Inhalt.Append(string.Format("{0:F1}", (double)Satz.ParamWerte[i].Istwert / 10).PadLeft(13));
                    }
                }
                Inhalt.Append("\r\n");
            }
            return Inhalt.ToString();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A modal ShowDialog would close from the button's DialogResult alone. Close also ends
            // the form when it is shown modeless.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBoxWerte = new System.Windows.Forms.TextBox();
            this.panelUnten = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelUnten.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxWerte
            // 
            this.textBoxWerte.BackColor = System.Drawing.Color.LightSteelBlue;
            this.textBoxWerte.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxWerte.Font = new System.Drawing.Font("Courier New", 10F);
            this.textBoxWerte.Multiline = true;
            this.textBoxWerte.Name = "textBoxWerte";
            this.textBoxWerte.ReadOnly = true;
            this.textBoxWerte.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxWerte.WordWrap = false;
            // 
            // panelUnten
            // 
            this.panelUnten.BackColor = System.Drawing.Color.FromArgb(0, 0, 75);
            this.panelUnten.Controls.Add(this.buttonOK);
            this.panelUnten.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelUnten.Name = "panelUnten";
            this.panelUnten.Size = new System.Drawing.Size(684, 40);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonOK.BackColor = System.Drawing.Color.FromArgb(51, 130, 179);
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.Location = new System.Drawing.Point(596, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 25);
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // TextStream
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 461);
            this.Controls.Add(this.textBoxWerte);
            this.Controls.Add(this.panelUnten);
            this.Name = "TextStream";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "History List";
            this.panelUnten.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
