/*
 * Dialog that lets the user pick, per zone, which setpoint and which actual-value lines the chart
 * shows, kept as two bitmasks on a shared SaveParameter object. Load builds one checkbox per zone
 * in each list, checked where the zone's bit is set. FormClosing rebuilds both masks from the
 * boxes, so the choice is written back on any close, not only through OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace QuaveFen
{
    public class AuswahlChartElemente : Form
    {

        /// <summary>
        /// Caller's settings instance; its two display masks are read on Load and replaced on
        /// close, so the caller sees the result on the same object.
        /// </summary>
        private SaveParameter IniSaveParaLokal;
        /// <summary>
        /// Number of zones, which is the number of entries added to each list.
        /// </summary>
        private int ZoneMax;

        private System.ComponentModel.IContainer components;
        private Button buttonOK;
        private CheckedListBox checkedListBoxSollwerte;
        private CheckedListBox checkedListBoxIstwerte;

        /// <summary>
        /// Leaves the settings unset and the zone count at zero, so Load adds no items.
        /// </summary>
        public AuswahlChartElemente()
        {
            InitializeComponent();
        }
        public AuswahlChartElemente(SaveParameter IniSaveP, UInt16 Zonenzahl)
        {
            InitializeComponent();
            IniSaveParaLokal = IniSaveP;
            ZoneMax = Zonenzahl;
        }

        private void AuswahlChartElemente_Load(object sender, EventArgs e)
        {
            CheckedListBox.ObjectCollection coll = checkedListBoxSollwerte.Items;
            for (int i = 0; i < ZoneMax; i++)
            {
                // Bit i stands for zone i+1: zone 3 gives u = 1<<2 = 4, so a mask of 5 (binary
                // 101) checks zones 1 and 3.
                uint u = (uint)(1 << i);
                if ((IniSaveParaLokal.SollwertAnzeigenBit & u) == u)
                {
                    coll.Add("Sollwert " + (i+1).ToString(), true);
                }
                else
                {
                    coll.Add("Sollwert " + (i + 1).ToString(), false);
                }
            }

            CheckedListBox.ObjectCollection coll2 = checkedListBoxIstwerte.Items;
            for (int i = 0; i < ZoneMax; i++)
            {
                uint u = (uint)(1 << i);
                if ((IniSaveParaLokal.IstwertAnzeigenBit & u) == u)
                {
                    coll2.Add("Istwert " + (i + 1).ToString(), true);
                }
                else
                {
                    coll2.Add("Istwert " + (i + 1).ToString(), false);
                }
            }
        }

        // Form_FormClosing
        private void AuswahlChartElemente_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Starting from 0 clears bits for zones that have no list entry; item index i maps
            // back to bit i because Load added items in zone order.
            IniSaveParaLokal.SollwertAnzeigenBit = 0;
            for (int i = 0; i < checkedListBoxSollwerte.Items.Count; i++)
            {
                uint u = (uint)(1<<i);
                if (checkedListBoxSollwerte.GetItemChecked(i))
                {
                    IniSaveParaLokal.SollwertAnzeigenBit |= u;
                }
                else
                {
                    IniSaveParaLokal.SollwertAnzeigenBit &= ~u;
                }

            }

            IniSaveParaLokal.IstwertAnzeigenBit = 0;
            for (int i = 0; i < checkedListBoxIstwerte.Items.Count; i++)
            {
                uint u = (uint)(1 << i);
                if (checkedListBoxIstwerte.GetItemChecked(i))
                {
                    IniSaveParaLokal.IstwertAnzeigenBit |= u;
                }
                else
                {
                    IniSaveParaLokal.IstwertAnzeigenBit &= ~u;
                }

            }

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
        /// Texts and layout come from the resource file; OK carries DialogResult.OK, so it closes
        /// the modal dialog and so runs the FormClosing handler wired below.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuswahlChartElemente));
            this.buttonOK = new Button();
            this.checkedListBoxSollwerte = new CheckedListBox();
            this.checkedListBoxIstwerte = new CheckedListBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = Color.FromArgb(51, 130, 179);
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.ForeColor = Color.White;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // checkedListBoxSollwerte
            // 
            resources.ApplyResources(this.checkedListBoxSollwerte, "checkedListBoxSollwerte");
            this.checkedListBoxSollwerte.BackColor = Color.LightSteelBlue;
            this.checkedListBoxSollwerte.BorderStyle = BorderStyle.None;
            this.checkedListBoxSollwerte.CheckOnClick = true;
            this.checkedListBoxSollwerte.FormattingEnabled = true;
            this.checkedListBoxSollwerte.Name = "checkedListBoxSollwerte";
            // 
            // checkedListBoxIstwerte
            // 
            resources.ApplyResources(this.checkedListBoxIstwerte, "checkedListBoxIstwerte");
            this.checkedListBoxIstwerte.BackColor = Color.LightSteelBlue;
            this.checkedListBoxIstwerte.BorderStyle = BorderStyle.None;
            this.checkedListBoxIstwerte.CheckOnClick = true;
            this.checkedListBoxIstwerte.FormattingEnabled = true;
            this.checkedListBoxIstwerte.Name = "checkedListBoxIstwerte";
            // 
            // AuswahlChartElemente
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.LightSteelBlue;
            this.Controls.Add(this.checkedListBoxIstwerte);
            this.Controls.Add(this.checkedListBoxSollwerte);
            this.Controls.Add(this.buttonOK);
            this.Name = "AuswahlChartElemente";
            this.FormClosing += new FormClosingEventHandler(this.AuswahlChartElemente_FormClosing);
            this.Load += new EventHandler(this.AuswahlChartElemente_Load);
            this.ResumeLayout(false);
        }
    }
}
