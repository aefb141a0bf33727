/*
 * Modal dialog for one line of text. The constructor builds the controls, then sets the title, the
 * question and the cancel caption, and masks the input if asked. OK and Cancel close the dialog
 * through their DialogResult, and Enter and Escape trigger them through AcceptButton and
 * CancelButton. The caller reads Eingabe afterwards.
 */
namespace QuaveFen
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Kleiner Eingabedialog für eine Textzeile (Freigabecode, Freischaltcode der Lizenz).
    /// The caller gives the title, the question and the text of the cancel button; with Verdeckt
    /// the typed characters are hidden.
    /// </summary>
    public class EingabeDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelFrage;
        private System.Windows.Forms.TextBox textBoxEingabe;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonAbbruch;

        public EingabeDialog(string Titel, string Frage, bool Verdeckt, string TextAbbruch)
        {
            // Must run first, because the control fields are null until it has run.
            InitializeComponent();
            this.Text = Titel;
            labelFrage.Text = Frage;
            if (Verdeckt)
            {
                // Only the display is masked; Eingabe still returns the plain text.
                textBoxEingabe.PasswordChar = '*';
            }
            buttonAbbruch.Text = TextAbbruch;
        }

        #region Eigenschaften

        //eingegebener Text, gültig nach DialogResult.OK
        public string Eingabe
        {
            get
            {
                return textBoxEingabe.Text;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelFrage = new System.Windows.Forms.Label();
            this.textBoxEingabe = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonAbbruch = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelFrage
            // 
            this.labelFrage.AutoSize = true;
            this.labelFrage.Location = new System.Drawing.Point(12, 12);
            this.labelFrage.Name = "labelFrage";
            this.labelFrage.Size = new System.Drawing.Size(10, 13);
            this.labelFrage.TabIndex = 0;
            // 
            // textBoxEingabe
            // 
            this.textBoxEingabe.Location = new System.Drawing.Point(12, 36);
            this.textBoxEingabe.Name = "textBoxEingabe";
            this.textBoxEingabe.Size = new System.Drawing.Size(296, 20);
            this.textBoxEingabe.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(152, 70);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonAbbruch
            // 
            this.buttonAbbruch.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAbbruch.Location = new System.Drawing.Point(233, 70);
            this.buttonAbbruch.Name = "buttonAbbruch";
            this.buttonAbbruch.Size = new System.Drawing.Size(75, 23);
            this.buttonAbbruch.TabIndex = 3;
            this.buttonAbbruch.UseVisualStyleBackColor = true;
            // 
            // EingabeDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonAbbruch;
            this.ClientSize = new System.Drawing.Size(320, 105);
            this.Controls.Add(this.labelFrage);
            this.Controls.Add(this.textBoxEingabe);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonAbbruch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EingabeDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
