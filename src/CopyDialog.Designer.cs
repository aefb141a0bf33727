namespace QuaveFen
{
    partial class CopyDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyDialog));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonCopyNow = new System.Windows.Forms.Button();
            this.labelKopiere = new System.Windows.Forms.Label();
            this.labelZoneCopy = new System.Windows.Forms.Label();
            this.checkedListBoxZonen = new System.Windows.Forms.CheckedListBox();
            this.checkBoxAlleZonen = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.White;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonCopyNow
            // 
            resources.ApplyResources(this.buttonCopyNow, "buttonCopyNow");
            this.buttonCopyNow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            this.buttonCopyNow.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCopyNow.ForeColor = System.Drawing.Color.White;
            this.buttonCopyNow.Name = "buttonCopyNow";
            this.buttonCopyNow.UseVisualStyleBackColor = false;
            this.buttonCopyNow.Click += new System.EventHandler(this.buttonCopyNow_Click);
            // 
            // labelKopiere
            // 
            resources.ApplyResources(this.labelKopiere, "labelKopiere");
            this.labelKopiere.Name = "labelKopiere";
            // 
            // labelZoneCopy
            // 
            resources.ApplyResources(this.labelZoneCopy, "labelZoneCopy");
            this.labelZoneCopy.Name = "labelZoneCopy";
            // 
            // checkedListBoxZonen
            // 
            resources.ApplyResources(this.checkedListBoxZonen, "checkedListBoxZonen");
            this.checkedListBoxZonen.BackColor = System.Drawing.Color.WhiteSmoke;
            this.checkedListBoxZonen.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBoxZonen.CheckOnClick = true;
            this.checkedListBoxZonen.Cursor = System.Windows.Forms.Cursors.Default;
            this.checkedListBoxZonen.FormattingEnabled = true;
            this.checkedListBoxZonen.Name = "checkedListBoxZonen";
            // 
            // checkBoxAlleZonen
            // 
            resources.ApplyResources(this.checkBoxAlleZonen, "checkBoxAlleZonen");
            this.checkBoxAlleZonen.Name = "checkBoxAlleZonen";
            this.checkBoxAlleZonen.UseVisualStyleBackColor = true;
            this.checkBoxAlleZonen.CheckedChanged += new System.EventHandler(this.checkBoxAlleZonen_CheckedChanged);
            // 
            // CopyDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkBoxAlleZonen);
            this.Controls.Add(this.checkedListBoxZonen);
            this.Controls.Add(this.labelZoneCopy);
            this.Controls.Add(this.labelKopiere);
            this.Controls.Add(this.buttonCopyNow);
            this.Controls.Add(this.buttonCancel);
            this.Name = "CopyDialog";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CopyDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonCopyNow;
        private System.Windows.Forms.Label labelKopiere;
        private System.Windows.Forms.Label labelZoneCopy;
        private System.Windows.Forms.CheckedListBox checkedListBoxZonen;
        private System.Windows.Forms.CheckBox checkBoxAlleZonen;
    }
}
