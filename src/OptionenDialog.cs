/*
 * A modal dialog for three settings held in a SaveParameter. The constructor fills the controls
 * from that object, taking each label text from the ResourceManager, and buttonOK_Click copies the
 * controls back into it. Cancel has no handler: the button's DialogResult closes the form, and
 * only OK writes anything. The spin box limits the update time to 1 to 3600, so a stored value
 * outside that range is changed to the nearest limit the next time OK is pressed.
 */
namespace QuaveFen
{
    using System;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// Optionen, die sonst nirgends gesetzt werden: regelmäßige Parameteraktualisierung (erlaubt,
    /// Zeit) und automatisches Lesen des Reglers beim Start. OK writes them into the SaveParameter
    /// given to the constructor; Cancel leaves it unchanged.
    /// </summary>
    public class OptionenDialog : Form
    {
        /// <summary>
        /// After ShowDialog returns, the caller can read the edited values from this field.
        /// </summary>
        public SaveParameter IniParameter;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBoxAktualisierung;
        private System.Windows.Forms.Label labelAktualisierungZeit;
        private System.Windows.Forms.NumericUpDown numericUpDownAktualisierungZeit;
        private System.Windows.Forms.CheckBox checkBoxAutoLoad;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonAbbruch;

        public OptionenDialog(SaveParameter IniSavePara, ResourceManager LocRM, string Titel)
        {
            InitializeComponent();
            this.IniParameter = IniSavePara;

            this.Text = Titel;
            // ResourceManager.GetString returns null for a missing key, and a null Text shows as
            // empty.
            checkBoxAktualisierung.Text = LocRM.GetString("StrParameterAktualisieren");
            labelAktualisierungZeit.Text = LocRM.GetString("StrAktualisierungZeit");
            checkBoxAutoLoad.Text = LocRM.GetString("StrAutoLadenBeimStart");
            buttonAbbruch.Text = LocRM.GetString("StrAbbrechen");

            checkBoxAktualisierung.Checked = IniParameter.AktualisierungParameterErlaubt;
            // The stored time is put into the range of the control (timer3 ticks once a second).
            numericUpDownAktualisierungZeit.Value = Math.Max(numericUpDownAktualisierungZeit.Minimum,
                                                    Math.Min(numericUpDownAktualisierungZeit.Maximum, IniParameter.AktualisierungParameterZeit));
            checkBoxAutoLoad.Checked = IniParameter.AutoLoadAtStart;
        }

        #region OK Click-Event
        private void buttonOK_Click(object sender, EventArgs e)
        {
            IniParameter.AktualisierungParameterErlaubt = checkBoxAktualisierung.Checked;
            // The spin box keeps Value between 1 and 3600 with no decimal places set, so this cast
            // cannot overflow.
            IniParameter.AktualisierungParameterZeit    = (int)numericUpDownAktualisierungZeit.Value;
            IniParameter.AutoLoadAtStart                = checkBoxAutoLoad.Checked;
            // Setting DialogResult makes a modal ShowDialog return OK; Close also ends a modeless
            // form.
            this.DialogResult = DialogResult.OK;
            Close();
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
            this.checkBoxAktualisierung = new System.Windows.Forms.CheckBox();
            this.labelAktualisierungZeit = new System.Windows.Forms.Label();
            this.numericUpDownAktualisierungZeit = new System.Windows.Forms.NumericUpDown();
            this.checkBoxAutoLoad = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonAbbruch = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAktualisierungZeit)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxAktualisierung
            // 
            this.checkBoxAktualisierung.AutoSize = true;
            this.checkBoxAktualisierung.Location = new System.Drawing.Point(12, 12);
            this.checkBoxAktualisierung.Name = "checkBoxAktualisierung";
            this.checkBoxAktualisierung.Size = new System.Drawing.Size(15, 14);
            this.checkBoxAktualisierung.TabIndex = 0;
            this.checkBoxAktualisierung.UseVisualStyleBackColor = true;
            // 
            // labelAktualisierungZeit
            // 
            this.labelAktualisierungZeit.AutoSize = true;
            this.labelAktualisierungZeit.Location = new System.Drawing.Point(30, 42);
            this.labelAktualisierungZeit.Name = "labelAktualisierungZeit";
            this.labelAktualisierungZeit.Size = new System.Drawing.Size(10, 13);
            this.labelAktualisierungZeit.TabIndex = 1;
            // 
            // numericUpDownAktualisierungZeit
            // 
            this.numericUpDownAktualisierungZeit.Location = new System.Drawing.Point(248, 40);
            this.numericUpDownAktualisierungZeit.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numericUpDownAktualisierungZeit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAktualisierungZeit.Name = "numericUpDownAktualisierungZeit";
            this.numericUpDownAktualisierungZeit.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownAktualisierungZeit.TabIndex = 2;
            this.numericUpDownAktualisierungZeit.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // checkBoxAutoLoad
            // 
            this.checkBoxAutoLoad.AutoSize = true;
            this.checkBoxAutoLoad.Location = new System.Drawing.Point(12, 74);
            this.checkBoxAutoLoad.Name = "checkBoxAutoLoad";
            this.checkBoxAutoLoad.Size = new System.Drawing.Size(15, 14);
            this.checkBoxAutoLoad.TabIndex = 3;
            this.checkBoxAutoLoad.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(152, 106);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonAbbruch
            // 
            this.buttonAbbruch.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAbbruch.Location = new System.Drawing.Point(233, 106);
            this.buttonAbbruch.Name = "buttonAbbruch";
            this.buttonAbbruch.Size = new System.Drawing.Size(75, 23);
            this.buttonAbbruch.TabIndex = 5;
            this.buttonAbbruch.UseVisualStyleBackColor = true;
            // 
            // OptionenDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonAbbruch;
            this.ClientSize = new System.Drawing.Size(320, 141);
            this.Controls.Add(this.checkBoxAktualisierung);
            this.Controls.Add(this.labelAktualisierungZeit);
            this.Controls.Add(this.numericUpDownAktualisierungZeit);
            this.Controls.Add(this.checkBoxAutoLoad);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonAbbruch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionenDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAktualisierungZeit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
