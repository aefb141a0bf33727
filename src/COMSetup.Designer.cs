namespace QuaveFen
{
    using System;
    using System.IO.Ports;
    using System.Windows.Forms;

    public class COMSetup : Form
    {
        private string COM_Name = "COM1";
        private int ContrAdr = 1;
        private int baudR = 9600;
        private System.IO.Ports.StopBits stopB = StopBits.One;
        private int DBits = 8;
        private System.IO.Ports.Parity DataParity;
        public SaveParameter IniParameter;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxSelectCOM;
        private System.Windows.Forms.GroupBox groupBoxNumberOfBits;
        private System.Windows.Forms.RadioButton radioButton8Bits;
        private System.Windows.Forms.RadioButton radioButton7Bits;
        private System.Windows.Forms.GroupBox groupBoxParity;
        private System.Windows.Forms.RadioButton radioButtonParityEVEN;
        private System.Windows.Forms.RadioButton radioButtonParityODD;
        private System.Windows.Forms.RadioButton radioButtonParityNO;
        private System.Windows.Forms.GroupBox groupBoxStopBits;
        private System.Windows.Forms.RadioButton radioButtonStopBits2;
        private System.Windows.Forms.RadioButton radioButtonStopBits1;
        private System.Windows.Forms.GroupBox groupBoxBaudrate;
        private System.Windows.Forms.RadioButton radioButtonBd115200;
        private System.Windows.Forms.RadioButton radioButtonBd38400;
        private System.Windows.Forms.RadioButton radioButtonBd19200;
        private System.Windows.Forms.RadioButton radioButtonBd9600;
        private System.Windows.Forms.RadioButton radioButtonBd4800;
        private System.Windows.Forms.Button buttonOKSetup;
        private System.Windows.Forms.ComboBox comboBoxCOMx;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBoxReglerAdr;
        private System.Windows.Forms.Button buttonCancelSetup;
        private System.Windows.Forms.RadioButton radioButtonTCP;
        private System.Windows.Forms.RadioButton radioButtonSIO;
        private System.Windows.Forms.TextBox textBoxIP;
        private System.Windows.Forms.GroupBox groupBox2;

        public COMSetup()
        {
            InitializeComponent();
        }

        public COMSetup(SaveParameter  IniSavePara)
        {
            InitializeComponent();
            this.IniParameter = IniSavePara;

            this.textBoxIP.Text = IniParameter.IP_Adresse;

            this.PortName = IniParameter.PortName;
            this.ReglerAdresse = IniParameter.ReglerAdresse;
            this.BaudRate      = IniParameter.BaudRate;
            this.DataBits      = IniParameter.DataBits;
            this.Parity        = IniParameter.Parity;
            this.StopBits      = IniParameter.StopBits;

            if (!IniParameter.TCPAusgewaehlt)
            {
                radioButtonSIO.Checked = true; 
                radioButtonTCP.Checked = false;
            }
            else
            {
                radioButtonSIO.Checked = false;
                radioButtonTCP.Checked = true;
            }
        }

        private bool CheckIPAddress()
        {
            int[] ip = new int[5];

            string[] parse = textBoxIP.Text.Split('.');
            if (parse.Length != 4) return false;

            for (int i = 0; i < 4; i++)
            {
                int result;
                if (!Int32.TryParse(parse[i], out result)) return false;
                if ((result < 0) || (result > 255)) return false;

                ip[i] = result;
            }
            textBoxIP.Text = String.Format("{0}.{1}.{2}.{3}", ip[0], ip[1], ip[2], ip[3]); 

            return true;
        }

        #region Eigenschaften

        public string PortName
        {
            get
            {
                return COM_Name;
            }
            set
            {
                COM_Name = value;
            }
        }

        public int ReglerAdresse
        {
            get
            {
                return ContrAdr;
            }
            set
            {
                ContrAdr = value;
            }
        }

        public int BaudRate
        {
            get
            {
                return baudR;
            }
            set
            {
                baudR = value;
            }
        }

        public System.IO.Ports.StopBits StopBits
        {
            get
            {
                return stopB;
            }
            set
            {
                stopB = value;
            }
        }

        public int DataBits
        {
            get
            {
                return DBits;
            }
            set
            {
                DBits = value;
            }
        }

        public System.IO.Ports.Parity Parity
        {
            get
            {
                return DataParity;
            }
            set
            {
                DataParity = value;
            }
        }
        #endregion

        #region OK/Cancel Click-Event

        private void okButton_Click_1(object sender, EventArgs e)
        {
            if (radioButtonTCP.Checked && !CheckIPAddress())
            {
                string message = String.Format("Die Formatierung der IP-Adresse ist fehlerhaft '{0}'", textBoxIP.Text);
                MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            IniParameter.IP_Adresse = textBoxIP.Text;

            if (radioButtonTCP.Checked) 
            {
                IniParameter.TCPAusgewaehlt = true;
            }
            if (radioButtonSIO.Checked)
            {
                IniParameter.TCPAusgewaehlt = false;
            }

            //COM1, COM2,...
            PortName = comboBoxCOMx.SelectedItem.ToString();

            //Regler-Adresse:
            ReglerAdresse = Convert.ToInt32(comboBoxReglerAdr.SelectedItem);

            //Baud-Rate:
            if (radioButtonBd4800.Checked)
            {
                BaudRate = 4800;
            }
            else if (radioButtonBd9600.Checked)
            {
                BaudRate = 9600;
            }
            else if (radioButtonBd19200.Checked)
            {
                BaudRate = 19200;
            }
            else if (radioButtonBd38400.Checked)
            {
                BaudRate = 38400;
            }
            else if (radioButtonBd115200.Checked)
            {
                BaudRate = 115200;
            }

            //Number of bits (Datenbit):
            if (radioButton7Bits.Checked)
            {
                DataBits = 7;
            }
            else if (radioButton8Bits.Checked)
            {
                DataBits = 8; 
            }

            //Stop bits:
            if (radioButtonStopBits1.Checked)
            {
                StopBits = StopBits.One;
            }
            else if (radioButtonStopBits2.Checked)
            {
                StopBits = StopBits.Two;         
            }

            //Parity (Paritätsbit):
            if (radioButtonParityEVEN.Checked)
            {
                Parity = Parity.Even;
            }
            else if (radioButtonParityNO.Checked)
            {
                Parity = Parity.None;
            }
            else if (radioButtonParityODD.Checked)
            {
                Parity = Parity.Odd;        
            }

            IniParameter.PortName    = this.PortName;
            IniParameter.ReglerAdresse= this.ReglerAdresse;
            IniParameter.BaudRate    = this.BaudRate;
            IniParameter.DataBits    = this.DataBits;
            IniParameter.Parity      = this.Parity;
            IniParameter.StopBits    = this.StopBits;

            Close();
        }//private void okButton_Click_1(object sender, EventArgs e)
        #endregion

        #region COM_SETUP Load-Event
        private void COMSetup_FormLoad(object sender, EventArgs e)
        {
            int selected;

            //COM1, COM2, COM3,....
            for (int i = 1; i <= 256; i++)
            {
                comboBoxCOMx.Items.Add("COM" + i.ToString());
            }
            selected = comboBoxCOMx.FindString(this.PortName);
            // a saved port that is not listed selects the first one, so OK always has a port
            comboBoxCOMx.SelectedIndex = Math.Max(selected, 0);

            //Regleradresse
            for (int i = 1; i < 256; i++)
            {
                comboBoxReglerAdr.Items.Add(i.ToString());
            }
            selected = comboBoxReglerAdr.FindString(this.ReglerAdresse.ToString());
            comboBoxReglerAdr.SelectedIndex = selected;

            //Baud-Rate
            radioButtonBd4800.Checked = false;
            radioButtonBd9600.Checked = false;
            radioButtonBd19200.Checked = false;
            radioButtonBd38400.Checked = false;
            radioButtonBd115200.Checked = false;

            switch(BaudRate)
            {
                case 4800:
                    radioButtonBd4800.Checked = true;
                break;
                case 9600:
                    radioButtonBd9600.Checked = true;
                break;
                case 19200:
                    radioButtonBd19200.Checked = true;
                break;
                case 38400:
                    radioButtonBd38400.Checked = true;
                break;
                case 115200:
                    radioButtonBd115200.Checked = true;
                break;
                default:
                    break;          
            }//switch(BaudRate)
            
            //Numer of Bits (Datenbit)
            radioButton7Bits.Checked = false;
            radioButton8Bits.Checked = false;

            if (DataBits == 7)
            {
                radioButton7Bits.Checked = true;
            }
            else if (DataBits == 8)
            {
                radioButton8Bits.Checked = true;
            }
            
            //Stop Bits
            radioButtonStopBits1.Checked = false;
            radioButtonStopBits2.Checked = false;

            if (StopBits == System.IO.Ports.StopBits.One)
            {
                radioButtonStopBits1.Checked = true;
            }
            else if (StopBits == System.IO.Ports.StopBits.Two)
            {
                radioButtonStopBits2.Checked = true;
            }
            
            //Parity (Paritätsbit)
            radioButtonParityEVEN.Checked = false;
            radioButtonParityNO.Checked   = false;
            radioButtonParityODD.Checked  = false;

            if (Parity == System.IO.Ports.Parity.Even)
            {
                radioButtonParityEVEN.Checked = true;
            }
            else if (Parity == System.IO.Ports.Parity.None)
            {
                radioButtonParityNO.Checked   = true;
            }
            else if (Parity == System.IO.Ports.Parity.Odd)
            {
                radioButtonParityODD.Checked  = true;
            }

        }//private void COMSetup_FormLoad(object sender, EventArgs e)
        #endregion

        private void radioButtonTCP_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonTCP.Checked)
            {
                textBoxIP.Enabled = true; 
                comboBoxCOMx.Enabled = false;
                comboBoxReglerAdr.Enabled = false;
            }
            else if (radioButtonSIO.Checked)
            {
                comboBoxCOMx.Enabled = true;
                comboBoxReglerAdr.Enabled = true;
                textBoxIP.Enabled = false;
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(COMSetup));
            this.groupBoxSelectCOM = new System.Windows.Forms.GroupBox();
            this.comboBoxCOMx = new System.Windows.Forms.ComboBox();
            this.groupBoxNumberOfBits = new System.Windows.Forms.GroupBox();
            this.radioButton8Bits = new System.Windows.Forms.RadioButton();
            this.radioButton7Bits = new System.Windows.Forms.RadioButton();
            this.groupBoxParity = new System.Windows.Forms.GroupBox();
            this.radioButtonParityEVEN = new System.Windows.Forms.RadioButton();
            this.radioButtonParityODD = new System.Windows.Forms.RadioButton();
            this.radioButtonParityNO = new System.Windows.Forms.RadioButton();
            this.groupBoxStopBits = new System.Windows.Forms.GroupBox();
            this.radioButtonStopBits2 = new System.Windows.Forms.RadioButton();
            this.radioButtonStopBits1 = new System.Windows.Forms.RadioButton();
            this.groupBoxBaudrate = new System.Windows.Forms.GroupBox();
            this.radioButtonBd115200 = new System.Windows.Forms.RadioButton();
            this.radioButtonBd38400 = new System.Windows.Forms.RadioButton();
            this.radioButtonBd19200 = new System.Windows.Forms.RadioButton();
            this.radioButtonBd9600 = new System.Windows.Forms.RadioButton();
            this.radioButtonBd4800 = new System.Windows.Forms.RadioButton();
            this.buttonOKSetup = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxReglerAdr = new System.Windows.Forms.ComboBox();
            this.buttonCancelSetup = new System.Windows.Forms.Button();
            this.radioButtonTCP = new System.Windows.Forms.RadioButton();
            this.radioButtonSIO = new System.Windows.Forms.RadioButton();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBoxSelectCOM.SuspendLayout();
            this.groupBoxNumberOfBits.SuspendLayout();
            this.groupBoxParity.SuspendLayout();
            this.groupBoxStopBits.SuspendLayout();
            this.groupBoxBaudrate.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSelectCOM
            // 
            this.groupBoxSelectCOM.Controls.Add(this.comboBoxCOMx);
            resources.ApplyResources(this.groupBoxSelectCOM, "groupBoxSelectCOM");
            this.groupBoxSelectCOM.Name = "groupBoxSelectCOM";
            this.groupBoxSelectCOM.TabStop = false;
            // 
            // comboBoxCOMx
            // 
            resources.ApplyResources(this.comboBoxCOMx, "comboBoxCOMx");
            this.comboBoxCOMx.FormattingEnabled = true;
            this.comboBoxCOMx.Name = "comboBoxCOMx";
            // 
            // groupBoxNumberOfBits
            // 
            this.groupBoxNumberOfBits.Controls.Add(this.radioButton8Bits);
            this.groupBoxNumberOfBits.Controls.Add(this.radioButton7Bits);
            resources.ApplyResources(this.groupBoxNumberOfBits, "groupBoxNumberOfBits");
            this.groupBoxNumberOfBits.Name = "groupBoxNumberOfBits";
            this.groupBoxNumberOfBits.TabStop = false;
            // 
            // radioButton8Bits
            // 
            resources.ApplyResources(this.radioButton8Bits, "radioButton8Bits");
            this.radioButton8Bits.Checked = true;
            this.radioButton8Bits.Name = "radioButton8Bits";
            this.radioButton8Bits.TabStop = true;
            this.radioButton8Bits.UseVisualStyleBackColor = true;
            // 
            // radioButton7Bits
            // 
            resources.ApplyResources(this.radioButton7Bits, "radioButton7Bits");
            this.radioButton7Bits.Name = "radioButton7Bits";
            this.radioButton7Bits.UseVisualStyleBackColor = true;
            // 
            // groupBoxParity
            // 
            this.groupBoxParity.Controls.Add(this.radioButtonParityEVEN);
            this.groupBoxParity.Controls.Add(this.radioButtonParityODD);
            this.groupBoxParity.Controls.Add(this.radioButtonParityNO);
            resources.ApplyResources(this.groupBoxParity, "groupBoxParity");
            this.groupBoxParity.Name = "groupBoxParity";
            this.groupBoxParity.TabStop = false;
            // 
            // radioButtonParityEVEN
            // 
            resources.ApplyResources(this.radioButtonParityEVEN, "radioButtonParityEVEN");
            this.radioButtonParityEVEN.Name = "radioButtonParityEVEN";
            this.radioButtonParityEVEN.UseVisualStyleBackColor = true;
            // 
            // radioButtonParityODD
            // 
            resources.ApplyResources(this.radioButtonParityODD, "radioButtonParityODD");
            this.radioButtonParityODD.Name = "radioButtonParityODD";
            this.radioButtonParityODD.UseVisualStyleBackColor = true;
            // 
            // radioButtonParityNO
            // 
            resources.ApplyResources(this.radioButtonParityNO, "radioButtonParityNO");
            this.radioButtonParityNO.Checked = true;
            this.radioButtonParityNO.Name = "radioButtonParityNO";
            this.radioButtonParityNO.TabStop = true;
            this.radioButtonParityNO.UseVisualStyleBackColor = true;
            // 
            // groupBoxStopBits
            // 
            this.groupBoxStopBits.Controls.Add(this.radioButtonStopBits2);
            this.groupBoxStopBits.Controls.Add(this.radioButtonStopBits1);
            resources.ApplyResources(this.groupBoxStopBits, "groupBoxStopBits");
            this.groupBoxStopBits.Name = "groupBoxStopBits";
            this.groupBoxStopBits.TabStop = false;
            // 
            // radioButtonStopBits2
            // 
            resources.ApplyResources(this.radioButtonStopBits2, "radioButtonStopBits2");
            this.radioButtonStopBits2.Name = "radioButtonStopBits2";
            this.radioButtonStopBits2.UseVisualStyleBackColor = true;
            // 
            // radioButtonStopBits1
            // 
            resources.ApplyResources(this.radioButtonStopBits1, "radioButtonStopBits1");
            this.radioButtonStopBits1.Checked = true;
            this.radioButtonStopBits1.Name = "radioButtonStopBits1";
            this.radioButtonStopBits1.TabStop = true;
            this.radioButtonStopBits1.UseVisualStyleBackColor = true;
            // 
            // groupBoxBaudrate
            // 
            this.groupBoxBaudrate.Controls.Add(this.radioButtonBd115200);
            this.groupBoxBaudrate.Controls.Add(this.radioButtonBd38400);
            this.groupBoxBaudrate.Controls.Add(this.radioButtonBd19200);
            this.groupBoxBaudrate.Controls.Add(this.radioButtonBd9600);
            this.groupBoxBaudrate.Controls.Add(this.radioButtonBd4800);
            resources.ApplyResources(this.groupBoxBaudrate, "groupBoxBaudrate");
            this.groupBoxBaudrate.Name = "groupBoxBaudrate";
            this.groupBoxBaudrate.TabStop = false;
            // 
            // radioButtonBd115200
            // 
            this.radioButtonBd115200.Checked = true;
            resources.ApplyResources(this.radioButtonBd115200, "radioButtonBd115200");
            this.radioButtonBd115200.Name = "radioButtonBd115200";
            this.radioButtonBd115200.TabStop = true;
            this.radioButtonBd115200.UseVisualStyleBackColor = true;
            // 
            // radioButtonBd38400
            // 
            resources.ApplyResources(this.radioButtonBd38400, "radioButtonBd38400");
            this.radioButtonBd38400.Name = "radioButtonBd38400";
            this.radioButtonBd38400.UseVisualStyleBackColor = true;
            // 
            // radioButtonBd19200
            // 
            resources.ApplyResources(this.radioButtonBd19200, "radioButtonBd19200");
            this.radioButtonBd19200.Name = "radioButtonBd19200";
            this.radioButtonBd19200.UseVisualStyleBackColor = true;
            // 
            // radioButtonBd9600
            // 
            resources.ApplyResources(this.radioButtonBd9600, "radioButtonBd9600");
            this.radioButtonBd9600.Name = "radioButtonBd9600";
            this.radioButtonBd9600.UseVisualStyleBackColor = true;
            // 
            // radioButtonBd4800
            // 
            resources.ApplyResources(this.radioButtonBd4800, "radioButtonBd4800");
            this.radioButtonBd4800.Name = "radioButtonBd4800";
            this.radioButtonBd4800.UseVisualStyleBackColor = true;
            // 
            // buttonOKSetup
            // 
            resources.ApplyResources(this.buttonOKSetup, "buttonOKSetup");
            this.buttonOKSetup.Name = "buttonOKSetup";
            this.buttonOKSetup.UseVisualStyleBackColor = true;
            this.buttonOKSetup.Click += new System.EventHandler(this.okButton_Click_1);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBoxReglerAdr);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // comboBoxReglerAdr
            // 
            resources.ApplyResources(this.comboBoxReglerAdr, "comboBoxReglerAdr");
            this.comboBoxReglerAdr.FormattingEnabled = true;
            this.comboBoxReglerAdr.Name = "comboBoxReglerAdr";
            // 
            // buttonCancelSetup
            // 
            this.buttonCancelSetup.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancelSetup, "buttonCancelSetup");
            this.buttonCancelSetup.Name = "buttonCancelSetup";
            this.buttonCancelSetup.UseVisualStyleBackColor = true;
            // 
            // radioButtonTCP
            // 
            resources.ApplyResources(this.radioButtonTCP, "radioButtonTCP");
            this.radioButtonTCP.Name = "radioButtonTCP";
            this.radioButtonTCP.TabStop = true;
            this.radioButtonTCP.UseVisualStyleBackColor = true;
            this.radioButtonTCP.CheckedChanged += new System.EventHandler(this.radioButtonTCP_CheckedChanged);
            // 
            // radioButtonSIO
            // 
            resources.ApplyResources(this.radioButtonSIO, "radioButtonSIO");
            this.radioButtonSIO.Name = "radioButtonSIO";
            this.radioButtonSIO.TabStop = true;
            this.radioButtonSIO.UseVisualStyleBackColor = true;
            this.radioButtonSIO.CheckedChanged += new System.EventHandler(this.radioButtonTCP_CheckedChanged);
            // 
            // textBoxIP
            // 
            resources.ApplyResources(this.textBoxIP, "textBoxIP");
            this.textBoxIP.Name = "textBoxIP";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBoxIP);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // COMSetup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancelSetup;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.radioButtonSIO);
            this.Controls.Add(this.radioButtonTCP);
            this.Controls.Add(this.buttonCancelSetup);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonOKSetup);
            this.Controls.Add(this.groupBoxBaudrate);
            this.Controls.Add(this.groupBoxStopBits);
            this.Controls.Add(this.groupBoxParity);
            this.Controls.Add(this.groupBoxNumberOfBits);
            this.Controls.Add(this.groupBoxSelectCOM);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "COMSetup";
            this.Load += new System.EventHandler(this.COMSetup_FormLoad);
            this.groupBoxSelectCOM.ResumeLayout(false);
            this.groupBoxNumberOfBits.ResumeLayout(false);
            this.groupBoxNumberOfBits.PerformLayout();
            this.groupBoxParity.ResumeLayout(false);
            this.groupBoxParity.PerformLayout();
            this.groupBoxStopBits.ResumeLayout(false);
            this.groupBoxStopBits.PerformLayout();
            this.groupBoxBaudrate.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }// public class COMSetup : Form
}
