namespace QuaveFen
{
    using System;
    partial class Form1
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainerMitte = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonSynchron = new System.Windows.Forms.Button();
            this.panelRechts = new System.Windows.Forms.Panel();
            this.panelTabellenFenster = new System.Windows.Forms.Panel();
            this.dataGridViewRegler = new System.Windows.Forms.DataGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.checkedListBox4 = new System.Windows.Forms.CheckedListBox();
            this.checkedListBox3 = new System.Windows.Forms.CheckedListBox();
            this.checkedListBox1ab = new System.Windows.Forms.CheckedListBox();
            this.checkedListBox1b = new System.Windows.Forms.CheckedListBox();
            this.checkedListBox2b = new System.Windows.Forms.CheckedListBox();
            this.checkedListBox2a = new System.Windows.Forms.CheckedListBox();
            this.checkedListBox1aa = new System.Windows.Forms.CheckedListBox();
            this.listBoxEinst = new System.Windows.Forms.ListBox();
            this.buttonCopy = new System.Windows.Forms.Button();
            this.buttonEnter = new System.Windows.Forms.Button();
            this.labelMax = new System.Windows.Forms.Label();
            this.labelParametername = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.textBoxEinst = new System.Windows.Forms.TextBox();
            this.numericUpDownAlterWert = new System.Windows.Forms.NumericUpDown();
            this.buttonUp = new System.Windows.Forms.Button();
            this.numericUpDownEinst = new System.Windows.Forms.NumericUpDown();
            this.buttonDown = new System.Windows.Forms.Button();
            this.radioButtonAus = new System.Windows.Forms.RadioButton();
            this.numUD_Min = new System.Windows.Forms.NumericUpDown();
            this.panelUeberschrift = new System.Windows.Forms.Panel();
            this.textBoxUeberschrift = new System.Windows.Forms.TextBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.ToolStripButtonOeffnen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSpeichern = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDrucken = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripButtonReglerLesen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonReglerSchreiben = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSchnittstelleKonfig = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonGraph = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButtonExtras = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItemRecording = new System.Windows.Forms.ToolStripMenuItem();
            this.namesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.germanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reglerInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemProzessvisualisierung = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemKonfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.freigabeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.werkseinstellungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lizenzierungToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonInformation = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonHilfe = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAbbruch = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonKonfiguration = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonVisualisierung = new System.Windows.Forms.ToolStripButton();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
            this.timer1_UhrAnzeige = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelZeit = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.buttonFarbe = new System.Windows.Forms.Button();
            this.timer2_Scanning = new System.Windows.Forms.Timer(this.components);
            this.timer3_Zykl_Sio = new System.Windows.Forms.Timer(this.components);
            this.timer4_Progressbar = new System.Windows.Forms.Timer(this.components);
            this.timer5WorkerStart = new System.Windows.Forms.Timer(this.components);
            this.panelKopfZeile = new System.Windows.Forms.Panel();
            this.textBoxNameRegler = new System.Windows.Forms.TextBox();
            this.labelKonf = new System.Windows.Forms.Label();
            this.textBoxHaupt = new System.Windows.Forms.TextBox();
            this.labelGeraeteID = new System.Windows.Forms.Label();
            this.textBoxProzessVisualisierung = new System.Windows.Forms.TextBox();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.panelFussZeile = new System.Windows.Forms.Panel();
            this.ProgressBar1 = new QuaveFen.ColorProgressBar();
            this.buttonVisKonf = new System.Windows.Forms.Button();
            this.panelMitte = new System.Windows.Forms.Panel();
            this.buttonSollwert2 = new System.Windows.Forms.Button();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.imageListGraph = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMitte)).BeginInit();
            this.splitContainerMitte.Panel1.SuspendLayout();
            this.splitContainerMitte.Panel2.SuspendLayout();
            this.splitContainerMitte.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelRechts.SuspendLayout();
            this.panelTabellenFenster.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRegler)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlterWert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEinst)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUD_Min)).BeginInit();
            this.panelUeberschrift.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panelKopfZeile.SuspendLayout();
            this.panelFussZeile.SuspendLayout();
            this.panelMitte.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMitte
            // 
            this.splitContainerMitte.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.splitContainerMitte, "splitContainerMitte");
            this.splitContainerMitte.Name = "splitContainerMitte";
            // 
            // splitContainerMitte.Panel1
            // 
            this.splitContainerMitte.Panel1.Controls.Add(this.treeView1);
            this.splitContainerMitte.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainerMitte.Panel2
            // 
            this.splitContainerMitte.Panel2.Controls.Add(this.panelRechts);
            // 
            // treeView1
            // 
            this.treeView1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.treeView1.HideSelection = false;
            this.treeView1.ItemHeight = 32;
            this.treeView1.Name = "treeView1";
            this.treeView1.ShowPlusMinus = false;
            this.treeView1.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeView1_DrawNode);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonSynchron);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // buttonSynchron
            // 
            this.buttonSynchron.BackColor = System.Drawing.Color.Orange;
            resources.ApplyResources(this.buttonSynchron, "buttonSynchron");
            this.buttonSynchron.Name = "buttonSynchron";
            this.buttonSynchron.UseVisualStyleBackColor = false;
            this.buttonSynchron.Click += new System.EventHandler(this.ToolStripButtonReglerLesen_Click);
            this.buttonSynchron.MouseEnter += new System.EventHandler(this.buttonSynchron_MouseEnter);
            // 
            // panelRechts
            // 
            this.panelRechts.Controls.Add(this.panelTabellenFenster);
            this.panelRechts.Controls.Add(this.panel2);
            this.panelRechts.Controls.Add(this.panelUeberschrift);
            resources.ApplyResources(this.panelRechts, "panelRechts");
            this.panelRechts.Name = "panelRechts";
            // 
            // panelTabellenFenster
            // 
            this.panelTabellenFenster.BackColor = System.Drawing.Color.DimGray;
            this.panelTabellenFenster.Controls.Add(this.dataGridViewRegler);
            resources.ApplyResources(this.panelTabellenFenster, "panelTabellenFenster");
            this.panelTabellenFenster.Name = "panelTabellenFenster";
            // 
            // dataGridViewRegler
            // 
            this.dataGridViewRegler.AllowUserToAddRows = false;
            this.dataGridViewRegler.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewRegler.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewRegler.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridViewRegler.BackgroundColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewRegler.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewRegler.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightSteelBlue;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRegler.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.dataGridViewRegler, "dataGridViewRegler");
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRegler.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewRegler.MultiSelect = false;
            this.dataGridViewRegler.Name = "dataGridViewRegler";
            this.dataGridViewRegler.ReadOnly = true;
            this.dataGridViewRegler.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRegler.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewRegler.RowHeadersVisible = false;
            dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(5);
            this.dataGridViewRegler.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewRegler.RowTemplate.Height = 3;
            this.dataGridViewRegler.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRegler.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewRegler.SelectionChanged += new System.EventHandler(this.dataGridViewRegler_SelectionChanged);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.DimGray;
            this.panel2.Controls.Add(this.checkedListBox4);
            this.panel2.Controls.Add(this.checkedListBox3);
            this.panel2.Controls.Add(this.checkedListBox1ab);
            this.panel2.Controls.Add(this.checkedListBox1b);
            this.panel2.Controls.Add(this.checkedListBox2b);
            this.panel2.Controls.Add(this.checkedListBox2a);
            this.panel2.Controls.Add(this.checkedListBox1aa);
            this.panel2.Controls.Add(this.listBoxEinst);
            this.panel2.Controls.Add(this.buttonCopy);
            this.panel2.Controls.Add(this.buttonEnter);
            this.panel2.Controls.Add(this.labelMax);
            this.panel2.Controls.Add(this.labelParametername);
            this.panel2.Controls.Add(this.labelMin);
            this.panel2.Controls.Add(this.textBoxEinst);
            this.panel2.Controls.Add(this.numericUpDownAlterWert);
            this.panel2.Controls.Add(this.buttonUp);
            this.panel2.Controls.Add(this.numericUpDownEinst);
            this.panel2.Controls.Add(this.buttonDown);
            this.panel2.Controls.Add(this.radioButtonAus);
            this.panel2.Controls.Add(this.numUD_Min);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.ForeColor = System.Drawing.Color.White;
            this.panel2.Name = "panel2";
            // 
            // checkedListBox4
            // 
            this.checkedListBox4.BackColor = System.Drawing.Color.Black;
            this.checkedListBox4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox4.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox4, "checkedListBox4");
            this.checkedListBox4.ForeColor = System.Drawing.Color.White;
            this.checkedListBox4.FormattingEnabled = true;
            this.checkedListBox4.Items.AddRange(new object[] {
            resources.GetString("checkedListBox4.Items"),
            resources.GetString("checkedListBox4.Items1"),
            resources.GetString("checkedListBox4.Items2"),
            resources.GetString("checkedListBox4.Items3")});
            this.checkedListBox4.Name = "checkedListBox4";
            this.checkedListBox4.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // checkedListBox3
            // 
            this.checkedListBox3.BackColor = System.Drawing.Color.Black;
            this.checkedListBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox3.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox3, "checkedListBox3");
            this.checkedListBox3.ForeColor = System.Drawing.Color.White;
            this.checkedListBox3.FormattingEnabled = true;
            this.checkedListBox3.Items.AddRange(new object[] {
            resources.GetString("checkedListBox3.Items"),
            resources.GetString("checkedListBox3.Items1"),
            resources.GetString("checkedListBox3.Items2"),
            resources.GetString("checkedListBox3.Items3")});
            this.checkedListBox3.Name = "checkedListBox3";
            this.checkedListBox3.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // checkedListBox1ab
            // 
            this.checkedListBox1ab.BackColor = System.Drawing.Color.Black;
            this.checkedListBox1ab.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox1ab.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox1ab, "checkedListBox1ab");
            this.checkedListBox1ab.ForeColor = System.Drawing.Color.White;
            this.checkedListBox1ab.FormattingEnabled = true;
            this.checkedListBox1ab.Items.AddRange(new object[] {
            resources.GetString("checkedListBox1ab.Items")});
            this.checkedListBox1ab.Name = "checkedListBox1ab";
            this.checkedListBox1ab.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // checkedListBox1b
            // 
            this.checkedListBox1b.BackColor = System.Drawing.Color.Black;
            this.checkedListBox1b.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox1b.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox1b, "checkedListBox1b");
            this.checkedListBox1b.ForeColor = System.Drawing.Color.White;
            this.checkedListBox1b.FormattingEnabled = true;
            this.checkedListBox1b.Items.AddRange(new object[] {
            resources.GetString("checkedListBox1b.Items"),
            resources.GetString("checkedListBox1b.Items1")});
            this.checkedListBox1b.Name = "checkedListBox1b";
            this.checkedListBox1b.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // checkedListBox2b
            // 
            this.checkedListBox2b.BackColor = System.Drawing.Color.Black;
            this.checkedListBox2b.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox2b.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox2b, "checkedListBox2b");
            this.checkedListBox2b.ForeColor = System.Drawing.Color.White;
            this.checkedListBox2b.FormattingEnabled = true;
            this.checkedListBox2b.Items.AddRange(new object[] {
            resources.GetString("checkedListBox2b.Items"),
            resources.GetString("checkedListBox2b.Items1")});
            this.checkedListBox2b.Name = "checkedListBox2b";
            this.checkedListBox2b.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // checkedListBox2a
            // 
            this.checkedListBox2a.BackColor = System.Drawing.Color.Black;
            this.checkedListBox2a.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox2a.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox2a, "checkedListBox2a");
            this.checkedListBox2a.ForeColor = System.Drawing.Color.White;
            this.checkedListBox2a.FormattingEnabled = true;
            this.checkedListBox2a.Items.AddRange(new object[] {
            resources.GetString("checkedListBox2a.Items"),
            resources.GetString("checkedListBox2a.Items1")});
            this.checkedListBox2a.Name = "checkedListBox2a";
            this.checkedListBox2a.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // checkedListBox1aa
            // 
            this.checkedListBox1aa.BackColor = System.Drawing.Color.Black;
            this.checkedListBox1aa.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox1aa.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox1aa, "checkedListBox1aa");
            this.checkedListBox1aa.ForeColor = System.Drawing.Color.White;
            this.checkedListBox1aa.FormattingEnabled = true;
            this.checkedListBox1aa.Items.AddRange(new object[] {
            resources.GetString("checkedListBox1aa.Items")});
            this.checkedListBox1aa.Name = "checkedListBox1aa";
            this.checkedListBox1aa.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // listBoxEinst
            // 
            this.listBoxEinst.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.listBoxEinst.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxEinst.ForeColor = System.Drawing.Color.White;
            this.listBoxEinst.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxEinst, "listBoxEinst");
            this.listBoxEinst.Name = "listBoxEinst";
            this.listBoxEinst.SelectedIndexChanged += new System.EventHandler(this.listBoxEinst_SelectedIndexChanged);
            // 
            // buttonCopy
            // 
            this.buttonCopy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.buttonCopy, "buttonCopy");
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.UseCompatibleTextRendering = true;
            this.buttonCopy.UseVisualStyleBackColor = false;
            this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
            // 
            // buttonEnter
            // 
            this.buttonEnter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.buttonEnter, "buttonEnter");
            this.buttonEnter.ForeColor = System.Drawing.Color.White;
            this.buttonEnter.Name = "buttonEnter";
            this.buttonEnter.UseCompatibleTextRendering = true;
            this.buttonEnter.UseVisualStyleBackColor = false;
            this.buttonEnter.Click += new System.EventHandler(this.buttonEnter_Click);
            // 
            // labelMax
            // 
            resources.ApplyResources(this.labelMax, "labelMax");
            this.labelMax.Name = "labelMax";
            // 
            // labelParametername
            // 
            resources.ApplyResources(this.labelParametername, "labelParametername");
            this.labelParametername.ForeColor = System.Drawing.Color.White;
            this.labelParametername.Name = "labelParametername";
            this.labelParametername.UseCompatibleTextRendering = true;
            // 
            // labelMin
            // 
            resources.ApplyResources(this.labelMin, "labelMin");
            this.labelMin.Name = "labelMin";
            // 
            // textBoxEinst
            // 
            this.textBoxEinst.AcceptsReturn = true;
            this.textBoxEinst.BackColor = System.Drawing.Color.LightSteelBlue;
            this.textBoxEinst.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBoxEinst, "textBoxEinst");
            this.textBoxEinst.Name = "textBoxEinst";
            this.textBoxEinst.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxEinst_KeyUp);
            this.textBoxEinst.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEinst_Validating);
            // 
            // numericUpDownAlterWert
            // 
            resources.ApplyResources(this.numericUpDownAlterWert, "numericUpDownAlterWert");
            this.numericUpDownAlterWert.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numericUpDownAlterWert.Minimum = new decimal(new int[] {
            32768,
            0,
            0,
            -2147483648});
            this.numericUpDownAlterWert.Name = "numericUpDownAlterWert";
            this.numericUpDownAlterWert.ReadOnly = true;
            this.numericUpDownAlterWert.TabStop = false;
            // 
            // buttonUp
            // 
            this.buttonUp.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.UseVisualStyleBackColor = false;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            this.buttonUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonUp_MouseDown);
            this.buttonUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonUp_MouseUp);
            // 
            // numericUpDownEinst
            // 
            this.numericUpDownEinst.InterceptArrowKeys = false;
            resources.ApplyResources(this.numericUpDownEinst, "numericUpDownEinst");
            this.numericUpDownEinst.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this.numericUpDownEinst.Minimum = new decimal(new int[] {
            32768,
            0,
            0,
            -2147483648});
            this.numericUpDownEinst.Name = "numericUpDownEinst";
            this.numericUpDownEinst.ReadOnly = true;
            this.numericUpDownEinst.TabStop = false;
            // 
            // buttonDown
            // 
            this.buttonDown.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.ForeColor = System.Drawing.Color.White;
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.UseVisualStyleBackColor = false;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            this.buttonDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonDown_MouseDown);
            this.buttonDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonDown_MouseUp);
            // 
            // radioButtonAus
            // 
            resources.ApplyResources(this.radioButtonAus, "radioButtonAus");
            this.radioButtonAus.Name = "radioButtonAus";
            this.radioButtonAus.TabStop = true;
            this.radioButtonAus.UseVisualStyleBackColor = true;
            this.radioButtonAus.CheckedChanged += new System.EventHandler(this.radioButtonAus_CheckedChanged);
            // 
            // numUD_Min
            // 
            this.numUD_Min.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.numUD_Min, "numUD_Min");
            this.numUD_Min.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numUD_Min.Minimum = new decimal(new int[] {
            32768,
            0,
            0,
            -2147483648});
            this.numUD_Min.Name = "numUD_Min";
            // 
            // panelUeberschrift
            // 
            this.panelUeberschrift.Controls.Add(this.textBoxUeberschrift);
            resources.ApplyResources(this.panelUeberschrift, "panelUeberschrift");
            this.panelUeberschrift.Name = "panelUeberschrift";
            // 
            // textBoxUeberschrift
            // 
            this.textBoxUeberschrift.BackColor = System.Drawing.Color.LightSteelBlue;
            this.textBoxUeberschrift.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBoxUeberschrift, "textBoxUeberschrift");
            this.textBoxUeberschrift.Name = "textBoxUeberschrift";
            this.textBoxUeberschrift.ReadOnly = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(36, 36);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonOeffnen,
            this.toolStripButtonSpeichern,
            this.toolStripButtonDrucken,
            this.toolStripSeparator7,
            this.ToolStripButtonReglerLesen,
            this.toolStripButtonReglerSchreiben,
            this.toolStripSeparator6,
            this.toolStripButtonSchnittstelleKonfig,
            this.toolStripSeparator1,
            this.toolStripButtonGraph,
            this.toolStripDropDownButtonExtras,
            this.toolStripButtonInformation,
            this.toolStripButtonHilfe,
            this.toolStripButtonAbbruch,
            this.toolStripButtonKonfiguration,
            this.toolStripButtonVisualisierung});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // ToolStripButtonOeffnen
            // 
            this.ToolStripButtonOeffnen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ToolStripButtonOeffnen, "ToolStripButtonOeffnen");
            this.ToolStripButtonOeffnen.Name = "ToolStripButtonOeffnen";
            this.ToolStripButtonOeffnen.Click += new System.EventHandler(this.ToolStripButtonOeffnen_Click);
            // 
            // toolStripButtonSpeichern
            // 
            this.toolStripButtonSpeichern.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSpeichern, "toolStripButtonSpeichern");
            this.toolStripButtonSpeichern.Name = "toolStripButtonSpeichern";
            this.toolStripButtonSpeichern.Click += new System.EventHandler(this.ToolStripButtonSpeichern_Click);
            // 
            // toolStripButtonDrucken
            // 
            this.toolStripButtonDrucken.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonDrucken, "toolStripButtonDrucken");
            this.toolStripButtonDrucken.Name = "toolStripButtonDrucken";
            this.toolStripButtonDrucken.Click += new System.EventHandler(this.toolStripButtonPrint_Click);
            // 
            // toolStripSeparator7
            // 
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            this.toolStripSeparator7.BackColor = System.Drawing.Color.LightSteelBlue;
            this.toolStripSeparator7.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // ToolStripButtonReglerLesen
            // 
            this.ToolStripButtonReglerLesen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ToolStripButtonReglerLesen, "ToolStripButtonReglerLesen");
            this.ToolStripButtonReglerLesen.Name = "ToolStripButtonReglerLesen";
            this.ToolStripButtonReglerLesen.Click += new System.EventHandler(this.ToolStripButtonReglerLesen_Click);
            // 
            // toolStripButtonReglerSchreiben
            // 
            this.toolStripButtonReglerSchreiben.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonReglerSchreiben, "toolStripButtonReglerSchreiben");
            this.toolStripButtonReglerSchreiben.Name = "toolStripButtonReglerSchreiben";
            this.toolStripButtonReglerSchreiben.Click += new System.EventHandler(this.toolStripButtonReglerSchreiben_Click);
            // 
            // toolStripSeparator6
            // 
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // toolStripButtonSchnittstelleKonfig
            // 
            this.toolStripButtonSchnittstelleKonfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSchnittstelleKonfig, "toolStripButtonSchnittstelleKonfig");
            this.toolStripButtonSchnittstelleKonfig.Name = "toolStripButtonSchnittstelleKonfig";
            this.toolStripButtonSchnittstelleKonfig.Click += new System.EventHandler(this.ToolStripButtonSchnittstelleKonfig_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // toolStripButtonGraph
            // 
            this.toolStripButtonGraph.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonGraph.Image = global::QuaveFen.Properties.Resources.Graph31;
            resources.ApplyResources(this.toolStripButtonGraph, "toolStripButtonGraph");
            this.toolStripButtonGraph.Name = "toolStripButtonGraph";
            this.toolStripButtonGraph.Click += new System.EventHandler(this.toolStripButtonGraph_Click);
            // 
            // toolStripDropDownButtonExtras
            // 
            this.toolStripDropDownButtonExtras.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButtonExtras.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemRecording,
            this.namesToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.languageToolStripMenuItem,
            this.reglerInfoToolStripMenuItem,
            this.ToolStripMenuItemProzessvisualisierung,
            this.ToolStripMenuItemKonfiguration,
            this.freigabeToolStripMenuItem,
            this.werkseinstellungToolStripMenuItem,
            this.lizenzierungToolStripMenuItem1});
            resources.ApplyResources(this.toolStripDropDownButtonExtras, "toolStripDropDownButtonExtras");
            this.toolStripDropDownButtonExtras.Name = "toolStripDropDownButtonExtras";
            // 
            // toolStripMenuItemRecording
            // 
            this.toolStripMenuItemRecording.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.toolStripMenuItemRecording, "toolStripMenuItemRecording");
            this.toolStripMenuItemRecording.Name = "toolStripMenuItemRecording";
            this.toolStripMenuItemRecording.Click += new System.EventHandler(this.toolStripMenuItemRecording_Click);
            // 
            // namesToolStripMenuItem
            // 
            this.namesToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.namesToolStripMenuItem, "namesToolStripMenuItem");
            this.namesToolStripMenuItem.Name = "namesToolStripMenuItem";
            this.namesToolStripMenuItem.Click += new System.EventHandler(this.namesToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.germanToolStripMenuItem});
            resources.ApplyResources(this.languageToolStripMenuItem, "languageToolStripMenuItem");
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            this.languageToolStripMenuItem.DropDownOpening += new System.EventHandler(this.languageToolStripMenuItem_DropDownOpening);
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            this.englishToolStripMenuItem.Checked = true;
            this.englishToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // germanToolStripMenuItem
            // 
            this.germanToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.germanToolStripMenuItem, "germanToolStripMenuItem");
            this.germanToolStripMenuItem.Name = "germanToolStripMenuItem";
            this.germanToolStripMenuItem.Click += new System.EventHandler(this.germanToolStripMenuItem_Click);
            // 
            // reglerInfoToolStripMenuItem
            // 
            this.reglerInfoToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.reglerInfoToolStripMenuItem, "reglerInfoToolStripMenuItem");
            this.reglerInfoToolStripMenuItem.Name = "reglerInfoToolStripMenuItem";
            this.reglerInfoToolStripMenuItem.Click += new System.EventHandler(this.reglerInfoToolStripMenuItem_Click);
            // 
            // ToolStripMenuItemProzessvisualisierung
            // 
            this.ToolStripMenuItemProzessvisualisierung.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.ToolStripMenuItemProzessvisualisierung, "ToolStripMenuItemProzessvisualisierung");
            this.ToolStripMenuItemProzessvisualisierung.Name = "ToolStripMenuItemProzessvisualisierung";
            this.ToolStripMenuItemProzessvisualisierung.Click += new System.EventHandler(this.ProzessvisualisierungToolStripMenuItem_Click);
            // 
            // ToolStripMenuItemKonfiguration
            // 
            this.ToolStripMenuItemKonfiguration.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.ToolStripMenuItemKonfiguration, "ToolStripMenuItemKonfiguration");
            this.ToolStripMenuItemKonfiguration.Name = "ToolStripMenuItemKonfiguration";
            this.ToolStripMenuItemKonfiguration.Click += new System.EventHandler(this.toolStripButtonKonfiguration_Click);
            // 
            // freigabeToolStripMenuItem
            // 
            this.freigabeToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.freigabeToolStripMenuItem, "freigabeToolStripMenuItem");
            this.freigabeToolStripMenuItem.Name = "freigabeToolStripMenuItem";
            this.freigabeToolStripMenuItem.Click += new System.EventHandler(this.freigabeToolStripMenuItem_Click);
            // 
            // werkseinstellungToolStripMenuItem
            // 
            this.werkseinstellungToolStripMenuItem.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.werkseinstellungToolStripMenuItem, "werkseinstellungToolStripMenuItem");
            this.werkseinstellungToolStripMenuItem.Name = "werkseinstellungToolStripMenuItem";
            this.werkseinstellungToolStripMenuItem.Click += new System.EventHandler(this.werkseinstellungToolStripMenuItem_Click);
            // 
            // lizenzierungToolStripMenuItem1
            // 
            this.lizenzierungToolStripMenuItem1.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this.lizenzierungToolStripMenuItem1, "lizenzierungToolStripMenuItem1");
            this.lizenzierungToolStripMenuItem1.Name = "lizenzierungToolStripMenuItem1";
            this.lizenzierungToolStripMenuItem1.Click += new System.EventHandler(this.lizenzToolStripMenuItem_Click);
            // 
            // toolStripButtonInformation
            // 
            this.toolStripButtonInformation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonInformation, "toolStripButtonInformation");
            this.toolStripButtonInformation.Name = "toolStripButtonInformation";
            this.toolStripButtonInformation.Click += new System.EventHandler(this.toolStripButtonInformation_Click);
            // 
            // toolStripButtonHilfe
            // 
            this.toolStripButtonHilfe.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonHilfe, "toolStripButtonHilfe");
            this.toolStripButtonHilfe.Name = "toolStripButtonHilfe";
            this.toolStripButtonHilfe.Click += new System.EventHandler(this.toolStripButtonHilfe_Click);
            // 
            // toolStripButtonAbbruch
            // 
            resources.ApplyResources(this.toolStripButtonAbbruch, "toolStripButtonAbbruch");
            this.toolStripButtonAbbruch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAbbruch.Name = "toolStripButtonAbbruch";
            this.toolStripButtonAbbruch.Click += new System.EventHandler(this.toolStripButtonAbbruch_Click);
            // 
            // toolStripButtonKonfiguration
            // 
            this.toolStripButtonKonfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonKonfiguration, "toolStripButtonKonfiguration");
            this.toolStripButtonKonfiguration.Name = "toolStripButtonKonfiguration";
            this.toolStripButtonKonfiguration.Click += new System.EventHandler(this.toolStripButtonKonfiguration_Click);
            // 
            // toolStripButtonVisualisierung
            // 
            this.toolStripButtonVisualisierung.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonVisualisierung, "toolStripButtonVisualisierung");
            this.toolStripButtonVisualisierung.Name = "toolStripButtonVisualisierung";
            this.toolStripButtonVisualisierung.Click += new System.EventHandler(this.ProzessvisualisierungToolStripMenuItem_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "EloVision3";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "EloVision3";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // BottomToolStripPanel
            // 
            resources.ApplyResources(this.BottomToolStripPanel, "BottomToolStripPanel");
            this.BottomToolStripPanel.Name = "BottomToolStripPanel";
            this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // TopToolStripPanel
            // 
            resources.ApplyResources(this.TopToolStripPanel, "TopToolStripPanel");
            this.TopToolStripPanel.Name = "TopToolStripPanel";
            this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // RightToolStripPanel
            // 
            resources.ApplyResources(this.RightToolStripPanel, "RightToolStripPanel");
            this.RightToolStripPanel.Name = "RightToolStripPanel";
            this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // LeftToolStripPanel
            // 
            resources.ApplyResources(this.LeftToolStripPanel, "LeftToolStripPanel");
            this.LeftToolStripPanel.Name = "LeftToolStripPanel";
            this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // ContentPanel
            // 
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // timer1_UhrAnzeige
            // 
            this.timer1_UhrAnzeige.Interval = 500;
            this.timer1_UhrAnzeige.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelZeit,
            this.toolStripStatusLabelStatus});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusLabelZeit
            // 
            this.toolStripStatusLabelZeit.Name = "toolStripStatusLabelZeit";
            resources.ApplyResources(this.toolStripStatusLabelZeit, "toolStripStatusLabelZeit");
            // 
            // toolStripStatusLabelStatus
            // 
            this.toolStripStatusLabelStatus.Name = "toolStripStatusLabelStatus";
            resources.ApplyResources(this.toolStripStatusLabelStatus, "toolStripStatusLabelStatus");
            // 
            // buttonFarbe
            // 
            resources.ApplyResources(this.buttonFarbe, "buttonFarbe");
            this.buttonFarbe.BackColor = System.Drawing.Color.Orange;
            this.buttonFarbe.Name = "buttonFarbe";
            this.buttonFarbe.TabStop = false;
            this.buttonFarbe.UseVisualStyleBackColor = false;
            // 
            // timer2_Scanning
            // 
            this.timer2_Scanning.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // timer3_Zykl_Sio
            // 
            this.timer3_Zykl_Sio.Enabled = true;
            this.timer3_Zykl_Sio.Interval = 1000;
            this.timer3_Zykl_Sio.Tick += new System.EventHandler(this.timer3_Tick);
            // 
            // timer4_Progressbar
            // 
            this.timer4_Progressbar.Interval = 500;
            this.timer4_Progressbar.Tick += new System.EventHandler(this.timer4_Tick);
            // 
            // timer5WorkerStart
            // 
            this.timer5WorkerStart.Interval = 10;
            this.timer5WorkerStart.Tick += new System.EventHandler(this.timer5WorkerStart_Tick);
            // 
            // panelKopfZeile
            // 
            this.panelKopfZeile.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panelKopfZeile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelKopfZeile.Controls.Add(this.textBoxNameRegler);
            this.panelKopfZeile.Controls.Add(this.labelKonf);
            this.panelKopfZeile.Controls.Add(this.textBoxHaupt);
            this.panelKopfZeile.Controls.Add(this.labelGeraeteID);
            resources.ApplyResources(this.panelKopfZeile, "panelKopfZeile");
            this.panelKopfZeile.Name = "panelKopfZeile";
            // 
            // textBoxNameRegler
            // 
            this.textBoxNameRegler.BackColor = System.Drawing.Color.LightSteelBlue;
            this.textBoxNameRegler.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxNameRegler.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.textBoxNameRegler, "textBoxNameRegler");
            this.textBoxNameRegler.ForeColor = System.Drawing.Color.Black;
            this.textBoxNameRegler.Name = "textBoxNameRegler";
            this.textBoxNameRegler.ReadOnly = true;
            // 
            // labelKonf
            // 
            resources.ApplyResources(this.labelKonf, "labelKonf");
            this.labelKonf.BackColor = System.Drawing.Color.LightSteelBlue;
            this.labelKonf.ForeColor = System.Drawing.Color.Black;
            this.labelKonf.Name = "labelKonf";
            // 
            // textBoxHaupt
            // 
            this.textBoxHaupt.BackColor = System.Drawing.Color.LightSteelBlue;
            this.textBoxHaupt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxHaupt.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.textBoxHaupt, "textBoxHaupt");
            this.textBoxHaupt.ForeColor = System.Drawing.Color.Black;
            this.textBoxHaupt.Name = "textBoxHaupt";
            this.textBoxHaupt.ReadOnly = true;
            // 
            // labelGeraeteID
            // 
            resources.ApplyResources(this.labelGeraeteID, "labelGeraeteID");
            this.labelGeraeteID.BackColor = System.Drawing.Color.LightSteelBlue;
            this.labelGeraeteID.ForeColor = System.Drawing.Color.Black;
            this.labelGeraeteID.Name = "labelGeraeteID";
            // 
            // textBoxProzessVisualisierung
            // 
            this.textBoxProzessVisualisierung.BackColor = System.Drawing.Color.LightSteelBlue;
            this.textBoxProzessVisualisierung.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxProzessVisualisierung.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.textBoxProzessVisualisierung, "textBoxProzessVisualisierung");
            this.textBoxProzessVisualisierung.Name = "textBoxProzessVisualisierung";
            this.textBoxProzessVisualisierung.ReadOnly = true;
            // 
            // printDialog1
            // 
            this.printDialog1.AllowSelection = true;
            // 
            // panelFussZeile
            // 
            this.panelFussZeile.Controls.Add(this.ProgressBar1);
            this.panelFussZeile.Controls.Add(this.buttonVisKonf);
            this.panelFussZeile.Controls.Add(this.buttonFarbe);
            resources.ApplyResources(this.panelFussZeile, "panelFussZeile");
            this.panelFussZeile.Name = "panelFussZeile";
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.BarColor = System.Drawing.Color.LightSteelBlue;
            this.ProgressBar1.BorderColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.ProgressBar1, "ProgressBar1");
            this.ProgressBar1.FillStyle = QuaveFen.ColorProgressBar.FillStyles.Solid;
            this.ProgressBar1.Maximum = 1000;
            this.ProgressBar1.Minimum = 0;
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Step = 2;
            this.ProgressBar1.Value = 0;
            // 
            // buttonVisKonf
            // 
            this.buttonVisKonf.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.buttonVisKonf, "buttonVisKonf");
            this.buttonVisKonf.ForeColor = System.Drawing.Color.White;
            this.buttonVisKonf.Name = "buttonVisKonf";
            this.buttonVisKonf.UseVisualStyleBackColor = false;
            this.buttonVisKonf.Click += new System.EventHandler(this.buttonVisKonf_Click);
            // 
            // panelMitte
            // 
            this.panelMitte.BackColor = System.Drawing.Color.Black;
            this.panelMitte.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMitte.Controls.Add(this.splitContainerMitte);
            resources.ApplyResources(this.panelMitte, "panelMitte");
            this.panelMitte.Name = "panelMitte";
            // 
            // buttonSollwert2
            // 
            resources.ApplyResources(this.buttonSollwert2, "buttonSollwert2");
            this.buttonSollwert2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(130)))), ((int)(((byte)(179)))));
            this.buttonSollwert2.ForeColor = System.Drawing.Color.White;
            this.buttonSollwert2.Name = "buttonSollwert2";
            this.buttonSollwert2.UseVisualStyleBackColor = false;
            this.buttonSollwert2.Click += new System.EventHandler(this.buttonSollwert2_Click);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "Elo2015.ico");
            this.imageList2.Images.SetKeyName(1, "AllgT.png");
            this.imageList2.Images.SetKeyName(2, "ZoneT.png");
            this.imageList2.Images.SetKeyName(3, "R2400_32T.png");
            this.imageList2.Images.SetKeyName(4, "R250032T.png");
            this.imageList2.Images.SetKeyName(5, "r2200_32t2.png");
            this.imageList2.Images.SetKeyName(6, "GALRINO-R40003232.png");
            this.imageList2.Images.SetKeyName(7, "R100032.PNG");
            this.imageList2.Images.SetKeyName(8, "R1040_32T.PNG");
            this.imageList2.Images.SetKeyName(9, "R1080_32T.png");
            this.imageList2.Images.SetKeyName(10, "Grund.png");
            // 
            // imageListGraph
            // 
            this.imageListGraph.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListGraph.ImageStream")));
            this.imageListGraph.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListGraph.Images.SetKeyName(0, "Graph3.png");
            this.imageListGraph.Images.SetKeyName(1, "Graphaktiv.png");
            // 
            // Form1
            // 
            this.AcceptButton = this.buttonEnter;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Controls.Add(this.panelMitte);
            this.Controls.Add(this.panelFussZeile);
            this.Controls.Add(this.panelKopfZeile);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainerMitte.Panel1.ResumeLayout(false);
            this.splitContainerMitte.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMitte)).EndInit();
            this.splitContainerMitte.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelRechts.ResumeLayout(false);
            this.panelTabellenFenster.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRegler)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlterWert)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEinst)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUD_Min)).EndInit();
            this.panelUeberschrift.ResumeLayout(false);
            this.panelUeberschrift.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panelKopfZeile.ResumeLayout(false);
            this.panelKopfZeile.PerformLayout();
            this.panelFussZeile.ResumeLayout(false);
            this.panelFussZeile.PerformLayout();
            this.panelMitte.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
