using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaveFen
{
    /// <summary>
    /// Fenster zur Konfiguration einer Zone aus der Prozessvisualisierung. Es leiht sich
    /// splitContainerMitte des Hauptfensters (Baum und Parametertabelle) von der Erzeugung bis zum
    /// Schließen; solange ist Hauptanw.ZonenKonfAktiv gesetzt und InitTreeView zeigt nur die Zone
    /// ZoneKonfig.
    /// </summary>
    public class FormZone : Form
    {
        public Form1 Hauptanw;
        // Container, aus dem splitContainerMitte kam (null, wenn die Visualisierung ihn schon aus
        // panelMitte entfernt hat); beim Schließen geht er genau dorthin zurück
        private Control AlterParent;

        private System.ComponentModel.IContainer components = null;

        public FormZone(Form1 Hauptanw)
        {
            InitializeComponent();
            this.Hauptanw = Hauptanw;

            // Ab jetzt wird nur die Zone konfiguriert
            Hauptanw.ZonenKonfAktiv = true;

            AlterParent = Hauptanw.splitContainerMitte.Parent;
            // Controls.Add nimmt den Container aus seinem alten Parent heraus
            this.Controls.Add(Hauptanw.splitContainerMitte);
            Hauptanw.splitContainerMitte.Dock = DockStyle.Fill;

            // Enter übernimmt den Wert wie im Hauptfenster
            this.AcceptButton = Hauptanw.buttonEnter;
            this.Size = Hauptanw.IniSavePara.HauptfensterSize;
        }

        private void FormZone_FormClosed(object sender, FormClosedEventArgs e)
        {
            // splitContainerMitte zurückgeben, bevor dieses Fenster ihn mit entsorgen könnte
            this.AcceptButton = null;
            this.Controls.Remove(Hauptanw.splitContainerMitte);
            if (AlterParent != null)
            {
                AlterParent.Controls.Add(Hauptanw.splitContainerMitte);
            }
            Hauptanw.ZonenKonfAktiv = false;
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
            this.SuspendLayout();
            // 
            // FormZone
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.MinimizeBox = false;
            this.Name = "FormZone";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Zone";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormZone_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
