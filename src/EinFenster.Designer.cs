namespace QuaveFen
{
    partial class EinFenster
    {
        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EinFenster));
            this.labelStellgrad = new System.Windows.Forms.Label();
            this.textBoxStellgrad = new System.Windows.Forms.TextBox();
            this.labelStrom = new System.Windows.Forms.Label();
            this.textBoxStrom = new System.Windows.Forms.TextBox();
            this.listBoxAlarme = new System.Windows.Forms.ListBox();
            this.buttonKonfiguration = new System.Windows.Forms.Button();
            this.buttonEinAus = new System.Windows.Forms.Button();
            this.textBoxSollwert = new System.Windows.Forms.TextBox();
            this.textBoxProcess = new System.Windows.Forms.TextBox();
            this.buttonOpt = new System.Windows.Forms.Button();
            this.buttonAlarmeZuruecksetzen = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelStellgrad
            // 
            resources.ApplyResources(this.labelStellgrad, "labelStellgrad");
            this.labelStellgrad.Name = "labelStellgrad";
            // 
            // textBoxStellgrad
            // 
            this.textBoxStellgrad.BackColor = System.Drawing.Color.Black;
            this.textBoxStellgrad.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxStellgrad.ForeColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.textBoxStellgrad, "textBoxStellgrad");
            this.textBoxStellgrad.Name = "textBoxStellgrad";
            this.textBoxStellgrad.ReadOnly = true;
            this.textBoxStellgrad.TabStop = false;
            // 
            // labelStrom
            // 
            resources.ApplyResources(this.labelStrom, "labelStrom");
            this.labelStrom.Name = "labelStrom";
            // 
            // textBoxStrom
            // 
            this.textBoxStrom.BackColor = System.Drawing.Color.Black;
            this.textBoxStrom.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBoxStrom, "textBoxStrom");
            this.textBoxStrom.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.textBoxStrom.Name = "textBoxStrom";
            this.textBoxStrom.ReadOnly = true;
            this.textBoxStrom.TabStop = false;
            // 
            // listBoxAlarme
            // 
            this.listBoxAlarme.BackColor = System.Drawing.Color.Black;
            this.listBoxAlarme.ForeColor = System.Drawing.Color.White;
            this.listBoxAlarme.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxAlarme, "listBoxAlarme");
            this.listBoxAlarme.Name = "listBoxAlarme";
            this.listBoxAlarme.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // buttonKonfiguration
            // 
            this.buttonKonfiguration.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.buttonKonfiguration, "buttonKonfiguration");
            this.buttonKonfiguration.Name = "buttonKonfiguration";
            this.buttonKonfiguration.UseVisualStyleBackColor = false;
            // 
            // buttonEinAus
            // 
            this.buttonEinAus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.buttonEinAus, "buttonEinAus");
            this.buttonEinAus.Name = "buttonEinAus";
            this.buttonEinAus.UseVisualStyleBackColor = false;
            // 
            // textBoxSollwert
            // 
            this.textBoxSollwert.BackColor = System.Drawing.Color.Black;
            this.textBoxSollwert.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSollwert.Cursor = System.Windows.Forms.Cursors.Default;
            this.textBoxSollwert.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxSollwert, "textBoxSollwert");
            this.textBoxSollwert.Name = "textBoxSollwert";
            // 
            // textBoxProcess
            // 
            this.textBoxProcess.BackColor = System.Drawing.Color.Black;
            this.textBoxProcess.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxProcess.Cursor = System.Windows.Forms.Cursors.Default;
            this.textBoxProcess.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxProcess, "textBoxProcess");
            this.textBoxProcess.Name = "textBoxProcess";
            this.textBoxProcess.ReadOnly = true;
            this.textBoxProcess.TabStop = false;
            // 
            // buttonOpt
            // 
            this.buttonOpt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.buttonOpt, "buttonOpt");
            this.buttonOpt.Name = "buttonOpt";
            this.buttonOpt.UseVisualStyleBackColor = false;
            // 
            // buttonAlarmeZuruecksetzen
            // 
            this.buttonAlarmeZuruecksetzen.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.buttonAlarmeZuruecksetzen, "buttonAlarmeZuruecksetzen");
            this.buttonAlarmeZuruecksetzen.Name = "buttonAlarmeZuruecksetzen";
            this.buttonAlarmeZuruecksetzen.UseVisualStyleBackColor = false;
            // 
            // EinFenster
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.buttonAlarmeZuruecksetzen);
            this.Controls.Add(this.buttonOpt);
            this.Controls.Add(this.textBoxProcess);
            this.Controls.Add(this.textBoxStellgrad);
            this.Controls.Add(this.labelStellgrad);
            this.Controls.Add(this.labelStrom);
            this.Controls.Add(this.textBoxStrom);
            this.Controls.Add(this.listBoxAlarme);
            this.Controls.Add(this.buttonKonfiguration);
            this.Controls.Add(this.buttonEinAus);
            this.Controls.Add(this.textBoxSollwert);
            this.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Name = "groupBoxZoneX";
            this.TabStop = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Panel panelGrund;
        public System.Windows.Forms.TextBox textBoxSollwert;
        public System.Windows.Forms.TextBox textBoxProcess;
        public System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.ListBox listBoxAlarme;
        public System.Windows.Forms.Button buttonEinAus;
        public System.Windows.Forms.TextBox textBoxStellgrad;
        public System.Windows.Forms.Label labelStellgrad;
        public System.Windows.Forms.Label labelStrom;
        public System.Windows.Forms.TextBox textBoxStrom;
        public System.Windows.Forms.Button buttonKonfiguration;
        public System.Windows.Forms.Button buttonOpt;
        public System.Windows.Forms.Button buttonAlarmeZuruecksetzen;
    }
}
