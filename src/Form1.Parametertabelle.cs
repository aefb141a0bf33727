/*
 * Forwards licence and factory-reset requests to the TCP or serial Modbus handler, persists window
 * and interface settings, converts between raw 16-bit controller values and display text, and
 * builds the parameter grid for the tree node the user picks. IniSavePara is the shared settings
 * object: it is loaded from and written back to a binary file in the user's application data
 * folder, and its TCPAusgewaehlt flag picks the transport. ZeigeAn reads Regler.ParameterSatz,
 * filters it through IstParameterErlaubt, formats values with FormatierteAusgabe and sets AktZone.
 * BearbeiteParameter later uses AktZone and a hidden grid column to queue a write on SioQueue.
 * LadeAbhaengigeParameter queues any follow-up reads that a parameter's status flags ask for.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using QuaveFen.Properties;
using System.Resources;
using LibraryQuaveFen;

namespace QuaveFen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Picks the transport from IniSavePara.TCPAusgewaehlt. On the TCP path the SerialPort
        /// argument is ignored. ZurückWert is passed by ref to whichever handler runs, so the
        /// caller reads the handler's result from it.
        /// </summary>
        public void LizenzSchreiben(SerialPort sp,string Lizenz, cRegler Re, ref Int16 ZurückWert)
        {
            if (IniSavePara.TCPAusgewaehlt == true)
            {
                TCP_MB.LizenzSchreiben(Lizenz, Re, ref ZurückWert);
            }
            else
            {
                SioMB.LizenzSchreiben(sp, Lizenz, Re, ref ZurückWert);
   
            }
        }

        /// <summary>
        /// Uses the same transport switch as LizenzSchreiben and returns the chosen handler's
        /// boolean. The result stays false only if that handler returns false.
        /// </summary>
        public Boolean WerkseinstellungSetzen(SerialPort sp, cRegler Re)
        {
            bool ZurückWert = false;

            if (IniSavePara.TCPAusgewaehlt == true)
            {
                ZurückWert = TCP_MB.WerkseinstellungSetzen(Re);
            }
            else
            {
                ZurückWert = SioMB.WerkseinstellungSetzen(sp, Re);
 
            }
            return (ZurückWert);
        }

        /// <summary>
        /// Takes one time-stamped snapshot of all zones and appends it to Regler.ZonenWerte, so the
        /// list grows by one entry per call.
        /// </summary>
        public void UebertrageWerteinBuffer()
        {
            cWerteSatz LocWerteSatz = new cWerteSatz();
            LocWerteSatz.Zeitstempel = DateTime.Now;

            // Exactly Regler.Zonenzahl entries are added even if Zonenliste is shorter. For
            // example, with 8 zones and 6 entries in Zonenliste, the last two are default cWerte
            // objects, so every snapshot keeps one slot per zone.
            for (int i = 0; i < Regler.Zonenzahl; i++)
            {
                cWerte LocWerte = new cWerte();
                if (Zonenliste.Count > i)
                {
                    LocWerte.Istwert = Zonenliste[i].IstWert;
                    LocWerte.Stellgrad = Zonenliste[i].StellGrad;
                    LocWerte.StromIstwert = Zonenliste[i].StromIstwert;
                    LocWerte.Sollwert = Zonenliste[i].SollWert1;
                    LocWerte.StatusAlarme = Zonenliste[i].Status_Alarm;
                    LocWerte.Exp = Zonenliste[i].Exponent;
                }
                LocWerteSatz.ParamWerte.Add(LocWerte);
            }
            Regler.ZonenWerte.Add(LocWerteSatz);

        }

        /// <summary>
        /// DrawDefault lets the control draw the node as usual, and the handler adds an
        /// expand-state icon to its left.
        /// </summary>
        private void treeView1_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
            Rectangle rect = e.Node.Bounds;
            // The icon sits Indent + 35 pixels left of the node bounds. With an Indent of 19 and a
            // node at X=100, it is drawn at X=46. treeView1_MouseDown uses a matching left offset
            // to detect clicks on it.
            Point pt = new Point(rect.Location.X - e.Node.TreeView.Indent-35, rect.Location.Y);
            Image im = null;
 
            // Expanded nodes get the Remove image, leaf nodes the Minus image, and collapsed nodes
            // with children the Add image.
            if (e.Node.IsExpanded == true)
                  im = Resources.Remove;
               else if(e.Node.Nodes.Count < 1)
                   im = Resources.Minus;
               else
                   im = Resources.Add;
            e.Graphics.DrawImage(im, pt);
            im.Dispose();
            
        }

        /// <summary>
        /// Selects the node whose widened bounds contain the click. A click more than 40 pixels
        /// left of the node's left edge toggles expand/collapse, which covers the icon drawn in
        /// treeView1_DrawNode.
        /// </summary>
        private void  treeView1_MouseDown(object sender, MouseEventArgs e)
        {
   	        // GetNodeAt returns null when the click hits no row, and the handler then stops.
   	        TreeNode node=treeView1.GetNodeAt(e.X, e.Y);
            if(node==null)
                return;
            if(NodeBounds(node).Contains(e.X, e.Y))
                treeView1.SelectedNode=node;
            // Example: Left=100 and a click at X=55 gives -45, which is below -40, so the node
            // toggles. A click at X=70 gives -30 and only selects.
            if(e.X-node.Bounds.Left < -40)
            {
                if(node.IsExpanded)
                    node.Collapse();
                else
                    node.Expand();
            }


        }

        /// <summary>
        /// Widens a node's hit area to the right by the measured width of its Tag text plus 6
        /// pixels, so clicks on text shown beside the node still select it. Nodes without a Tag
        /// keep their normal bounds.
        /// </summary>
        private Rectangle NodeBounds(TreeNode node)
        {
            Rectangle bounds=node.Bounds;
            if(node.Tag!=null)
            {
                Graphics g=treeView1.CreateGraphics();
                int width=(int) g.MeasureString(node.Tag.ToString(), treeView1.Font).Width+6; 
                // Offsetting by half the width and then inflating by half on each side leaves X
                // unchanged and adds the full width. Example: X=50, Width=80 and a Tag 40 pixels
                // wide gives width 46; after Offset X=73, after Inflate X=50 and Width=126.
                bounds.Offset(width/2, 0); 
                bounds=Rectangle.Inflate(bounds, width/2, 0);
                g.Dispose();
            }
            return bounds;
        }

        /// <summary>
        /// Restores settings from the binary file, clamps both grid column widths to at least 100
        /// pixels, applies the serial setup, controller address, window size and splitter, and then
        /// loads the zone name texts from the XML file named in the settings.
        /// </summary>
        private void LadeIniWerte()
        {
            // Builds the path from the user's application data folder and the product name with
            // the extension changed to "bin". SpeichereIniWerte and KonfiguriereSchnittstelle
            // build the same path to write the file.
            string IniWertePfad = Path.ChangeExtension(Application.UserAppDataPath + "\\" + Application.ProductName, "bin");
            Stream openFileStream = null;
            try 
            {
                // Open the file containing the data that you want to deserialize.
               openFileStream = File.OpenRead(IniWertePfad);
               BinaryFormatter deserializer = new BinaryFormatter();
               // The cast requires the file to hold a serialized SaveParameter. Any failure,
               // including a missing file, goes to the catch, and IniSavePara keeps the value it
               // had before the call.
               IniSavePara = (SaveParameter)deserializer.Deserialize(openFileStream);

               // Keeps stored column widths from shrinking below 100 pixels. ZeigeAn applies these
               // widths when it rebuilds the grid.
               if (IniSavePara.SpaltenbreiteName < 100)
                   IniSavePara.SpaltenbreiteName = 100;
               if (IniSavePara.SpaltenbreiteWert < 100)
                   IniSavePara.SpaltenbreiteWert = 100;

               openFileStream.Close();
            }
            catch (Exception)
            {
                MeldungsText = Application.ProductName + ".bin created";
                if (openFileStream != null)
                    openFileStream.Close();
 
            }
            // Runs whether or not the file was read, so the serial port and address always come
            // from the current IniSavePara.
            IniSavePara.InitSerPort(ref SerPort, IniSavePara);
            Regler.Adresse = IniSavePara.ReglerAdresse;
 
            Size = IniSavePara.HauptfensterSize;
            splitContainerMitte.SplitterDistance = IniSavePara.SplitContainerMitteDistance;
            String textPath = IniSavePara.TextSavePathFile;
            // The name-text file is optional. If it is unreadable or missing, a message is set and
            // the existing name list is emptied, so no stale names remain.
            try
            {
                Stream reader = File.OpenRead(textPath);
                using (reader)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(cZonenTexte));
                    ZonenTexte = (cZonenTexte)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                MeldungsText = "No Name File loaded";
                ZonenTexte.NamenText.Clear();
            }

 
        }

        /// <summary>
        /// Writes the current window, splitter and column state into IniSavePara and serializes it
        /// to the binary file that LadeIniWerte reads.
        /// </summary>
        private void SpeichereIniWerte()
        {
            // The window size is stored only when the number of controls in panelMitte differs
            // from Regler.Zonenzahl.
            if (this.panelMitte.Controls.Count != Regler.Zonenzahl)
            {
                IniSavePara.HauptfensterSize = Size;
            }
            IniSavePara.SplitContainerMitteDistance = splitContainerMitte.SplitterDistance;
            // The column widths exist only after ZeigeAn has set up its 9 columns. With two or
            // fewer columns, the stored widths are left unchanged.
            if (dataGridViewRegler.Columns.Count > 2)
            {
                IniSavePara.SpaltenbreiteName = dataGridViewRegler.Columns[(int)DG_KONF.Name].Width;
                IniSavePara.SpaltenbreiteWert = dataGridViewRegler.Columns[(int)DG_KONF.Wert].Width;
            }

            string IniWertePfad = Path.ChangeExtension(Application.UserAppDataPath + "\\" + Application.ProductName, "bin");
            // File.Create truncates an existing file, so the old contents are replaced even if
            // serialization then fails.
            Stream openFileStream = File.Create(IniWertePfad);
            BinaryFormatter serializer = new BinaryFormatter();
            try
            {
                serializer.Serialize(openFileStream, IniSavePara);
            }
            catch (SerializationException e)
            {
                Console.WriteLine("Failed to serialize. Reason: " + e.Message);
                throw;
            }
            finally
            {
                openFileStream.Close();
            }

        }

        /// <summary>
        /// Shows the interface setup dialog on the shared IniSavePara, then applies the result. It
        /// sets the TCP address, queues a TCP open, refreshes the title, saves the settings file,
        /// closes an open serial port and reinitialises it from the new settings.
        /// </summary>
        private void KonfiguriereSchnittstelle()
        {
 
            COMSetup LoCOMsetup = new COMSetup(IniSavePara);

            // The cyclic timer is stopped before the dialog opens and restarted only after the
            // port is reconfigured, so no cyclic run happens during the change.
            timer3_Zykl_Sio.Stop();
            LoCOMsetup.ShowDialog();
            TCP_MB.IP_Adresse = IniSavePara.IP_Adresse;
            // The open request goes through SioQueue like every other communication job, so it
            // runs after any jobs already queued.
            SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_TCP_OPEN, 0, 0, 0, null));
           
            LadeKopfZeile();

            // Save the document again. 
            string IniWertePfad = Path.ChangeExtension(Application.UserAppDataPath + "\\" + Application.ProductName, "bin");
            Stream openFileStream = File.Create(IniWertePfad);
            BinaryFormatter serializer = new BinaryFormatter();
            serializer.Serialize(openFileStream, IniSavePara);
            openFileStream.Close();

           // An open port is closed after a warning, before InitSerPort applies the new settings.
           // The warning text says running downloads are aborted.
           if (SerPort.IsOpen)
           {
               MessageBox.Show(LocRM.GetString("StrSchnittstelle") + SerPort.PortName + LocRM.GetString("StrIstOffen") + "\n\n" +  LocRM.GetString ("StrSchnittstWirdGeschlossen") + "\n" + LocRM.GetString("StrLaufendeDownloadsAbgebr"),LocRM.GetString("StrWarnung"));
               SerPort.Close();
           }

            IniSavePara.InitSerPort(ref SerPort, IniSavePara);
            Regler.Adresse = IniSavePara.ReglerAdresse;
            timer3_Zykl_Sio.Start();
        }

        /// <summary>
        /// Turns a raw 16-bit value into text by applying its decimal exponent. Examples: 1234 with
        /// exponent 1 gives "123.4", with 2 gives "12.34", and with -1 gives "12340". Any other
        /// exponent, including 0, prints the value unchanged.
        /// </summary>
        public string FormatierteAusgabe(Int16 Wert, Int16 Exponent)
        {
            string AusgabeString;
            Double tmp = Wert;
            switch (Exponent)
            {
                // The N formats use the current culture, so decimal and group separators vary. For
                // example, 12345 with exponent 1 prints as "1,234.5" in an English culture.
                case -1: AusgabeString = string.Format("{0}", tmp * 10);
                    break;
                case 1: AusgabeString = string.Format("{0:N1}", (tmp / 10));
                    break;
                case 2: AusgabeString = string.Format("{0:N2}", (tmp / 100));
                    break;
                case 3: AusgabeString = string.Format("{0:N3}", (tmp / 1000));
                    break;
                default:
                    AusgabeString = string.Format("{0}", tmp);
                    break;

            }

            return (AusgabeString);
        }

        /// <summary>
        /// Inverse of FormatierteAusgabe: parses the text and scales it back to the raw integer.
        /// Example: "12.5" with exponent 1 gives 125, and "250" with exponent -1 gives 25.
        /// </summary>
        public Int16 FormatierteEingabe(String sWert, Int16 Exponent)
        {
            Int16 WertInt;
            Double WertDecimal;

            WertDecimal = Convert.ToDouble(sWert);
            switch (Exponent)
            {
                case -1: WertInt = Convert.ToInt16(WertDecimal / 10);
                    break;
                // Convert.ToInt16 rounds to the nearest integer, with halves going to the even
                // number. It throws OverflowException outside -32768 to 32767, so "3276.8" with
                // exponent 1 fails.
                case 1: WertInt = Convert.ToInt16(WertDecimal * 10);
                    break;
                case 2: WertInt = Convert.ToInt16(WertDecimal * 100);
                    break;
                case 3: WertInt = Convert.ToInt16(WertDecimal * 1000);
                    break;
                default:
                    WertInt = Convert.ToInt16(WertDecimal);
                    break;
            }
            return (WertInt);
        }

        /// <summary>
        /// Sets the window title with a suffix naming the active transport, and shows the
        /// controller type in textBoxHaupt prefixed with "R".
        /// </summary>
        private void  LadeKopfZeile()
        {
        	this.Text = " EloVision 3";

            if (IniSavePara.TCPAusgewaehlt == true)            
            {
                Text += " TCP";
            }
            else
            {
                Text += " RS";
            }
            textBoxHaupt.Text= "R" + Regler.ReglerTyp.ToString();
        }
        
        /// <summary>
        /// Collects an EBENE flag for each parameter level that occurs in Regler.ParameterSatz, so
        /// the tree can tell which level groups have any parameters.
        /// </summary>
        private void CheckEbenenTreeView()
        {
            // Reset first so that flags from a previously loaded parameter set do not remain.
            Regler.EbenenStatus = 0;
            foreach(cParameterListe PL in Regler.ParameterSatz)
            {
                // Level numbers not listed here add no flag. These number groups match the node
                // keys in IstParameterErlaubt and must be changed together with them.
                switch(PL.EbenenNummer)
                {
                    case 1: case 11: 
                        Regler.EbenenStatus |= EBENE.Allgemein;
                        break;
                    case 2: case 3: case 30: 
                        Regler.EbenenStatus |= EBENE.Zone;
                        break;
                    case 12:            
                        Regler.EbenenStatus |= EBENE.Schnittstelle;
                        break;
                    case 18:            
                        Regler.EbenenStatus |= EBENE.Uhr;
                        break;
                    case 13:            
                        Regler.EbenenStatus |= EBENE.Alarm1;
                        break;
                    case 14:            
                        Regler.EbenenStatus |= EBENE.Alarm2;
                        break;
                    case 15:            
                        Regler.EbenenStatus |= EBENE.StromAlarm;
                        break;
                    case 16:            
                        Regler.EbenenStatus |= EBENE.Monitoring1;
                        break;
                    case 17:            
                        Regler.EbenenStatus |= EBENE.Monitoring2;
                        break;
                    case 31:
                        Regler.EbenenStatus |= EBENE.Regelparameter;
                        break;
                    case 32:
                        Regler.EbenenStatus |= EBENE.Softstart;
                        break;
                    case 33:
                        Regler.EbenenStatus |= EBENE.Alarmwerte ;
                        break;                    
                    case 34:
                        Regler.EbenenStatus |= EBENE.Sensor ;
                        break;
                    case 35:
                        Regler.EbenenStatus |= EBENE.Programmregler ;
                        break;
                    case 37:
                        Regler.EbenenStatus |= EBENE.Programm;
                        break;
                    case 36:
                        Regler.EbenenStatus |= EBENE.ProgrammreglerSchritt;
                        break;
                }
            }
        }

        /// <summary>
        /// Decides whether a parameter belongs in the grid for the tree node with key KnotenID. The
        /// zone's data must have ST_SICHTB set, and the parameter's level number must map to that
        /// node key.
        /// </summary>
        private Boolean IstParameterErlaubt(cParameterListe Param, String KnotenID, Int16 ZonenNr)
        {
            short Prog;
            short Schritt;
            Boolean retWert = false;
 
           // General parameters are checked against the data of zone 0, whatever zone is active.
           if (Param.ParamAllgemein==true)
            {
                ZonenNr = 0;
            }

           // The index ZonenNr must exist in ParamSatzDaten. ZeigeAn checks the count against
           // AktZone before calling.
           if ((Param.ParamSatzDaten[ZonenNr].Status & ST_REGLER.ST_SICHTB) == ST_REGLER.ST_SICHTB)
           {
               switch (Param.EbenenNummer)
               {
                   case 1: case 11:
                           if (KnotenID =="KeyAllgemein")
                           {
                               retWert=true;
                           }
                           break;
                   case 2: case 3: case 30:
                           if (KnotenID == "KeyZone")
                           {
                               retWert = true;
                           }
                           break;
                   case 12:
                           if (KnotenID == "KeySchnittstelle")
                           {
                               retWert = true;
                           }
                           break;
                   case 13:
                           if (KnotenID == "KeyAlarm_1")
                           {
                               retWert = true;
                           }
                           break;
                   case 14:
                           if (KnotenID == "KeyAlarm_2")
                           {
                               retWert = true;
                           }
                           break;
                   case 15:
                           if (KnotenID == "KeyStromAlarm")
                           {
                               retWert = true;
                           }
                           break;
                   case 16:
                           if (KnotenID == "KeyMonitoring1")
                           {
                               retWert = true;
                           }
                           break;
                   case 17:
                           if (KnotenID == "KeyMonitoring2")
                           {
                               retWert = true;
                           }
                           break;
                   case 18:
                           if (KnotenID == "KeyUhr")
                           {
                               retWert = true;
                           }
                           break;
                   case 31:
                           if (KnotenID == "KeyRegelparameter")
                           {
                               retWert = true;
                           }
                           break;
                   case 32:
                           if (KnotenID == "KeySoftstart")
                           {
                               retWert = true;
                           }
                           break;
                   case 33:
                           if (KnotenID == "KeyAlarmwerte")
                           {
                               retWert = true;
                           }
                           break;
                   case 34:
                           if (KnotenID == "KeySensor")
                           {
                               retWert = true;
                           }
                           break;
                   case 35:
                           if (KnotenID == "KeyProgrammregler")
                           {
                               retWert = true;
                           }
                           break;
                   case 37:
                           // Derives a 1-based program number from the Modbus address in blocks of
                           // 30 addresses. Example: address 49954 gives 30/30 + 1 = 2, so the node
                           // key must be "KeyProgrammreglerProgramm2".
                           Prog = (Int16)(((Param.ModbusAdresse  - 49924) / 30) + 1);
                           if (KnotenID == "KeyProgrammreglerProgramm" + Prog.ToString())
                           {
                               retWert = true;
                           }
                           break;
                   case 36:
                           // Prog is the 0-based block of 30, and the step number counts from
                           // offset 6 within the block in groups of 3, plus 8 per block. Example:
                           // address 49960 gives Prog 1 and (36-30-6)/3 + 1 + 8 = 9, so
                           // "KeyProgrammreglerSchritt9". Address 49930 gives
                           // "KeyProgrammreglerSchritt1".
                           Prog = (Int16)((Param.ModbusAdresse - 49924) / 30);
                           Schritt = (Int16)((Param.ModbusAdresse - 49924 - (Prog * 30) - 6) / 3 + 1 + (Prog * 8));
                           if (KnotenID == "KeyProgrammreglerSchritt" + Schritt.ToString())
                           {
                               retWert = true;
                           }

                           break;
               }
           }
            return (retWert);
        }

        private void  ZeigeAn(TreeNode Knoten)
        {
            // Eine Zone ist ausgewählt worden und wird jetzt in die 2. DataTabelle aus der ersten kopiert.  
            Int16 tmpZone = (Int16)((TagClass)Knoten.Tag).Zone;
            // The old cell position and row are saved before the grid is cleared, so the selection
            // can be restored afterwards.
            int AkSpaltenindex=0;
            int AkZeilenindex = 0;
            int IndexSel = -1;
            // AlterParameterName is compared later with the name in the saved row to check it
            // still shows the same parameter.
            string TempText = AlterParameterName;
            if (dataGridViewRegler.CurrentCell != null)
            {
                AkSpaltenindex = dataGridViewRegler.CurrentCellAddress.X;
                AkZeilenindex = dataGridViewRegler.CurrentCellAddress.Y;
                IndexSel = dataGridViewRegler.CurrentRow.Index;          
            }
            else
            {
                IndexSel = -1;
            }
            // With an empty parameter set, the grid is neither cleared nor rebuilt and no
            // selection is changed. Only the zone state and heading are updated.
            if (Regler.ParameterSatz.Count > 0)
            {
                {
                    dataGridViewRegler.Rows.Clear();
                    dataGridViewRegler.Visible = true;
                    // Only Name and Wert are visible. The seven hidden columns carry each row's
                    // limits, zone, index into ParameterSatz, raw value, exponent and status in
                    // hex. BearbeiteParameter reads the hidden index back.
                    dataGridViewRegler.ColumnCount = 9;
                    dataGridViewRegler.Columns[(int)DG_KONF.Name].Name = LocRM.GetString ("StrName");
                    dataGridViewRegler.Columns[(int)DG_KONF.Name].Width = IniSavePara.SpaltenbreiteName;
                    dataGridViewRegler.Columns[(int)DG_KONF.Wert].Name = LocRM.GetString("StrWert");
                    dataGridViewRegler.Columns[(int)DG_KONF.Wert].Width = IniSavePara.SpaltenbreiteWert;
                    dataGridViewRegler.Columns[(int)DG_KONF.Min].Name = "Min";
                    dataGridViewRegler.Columns[(int)DG_KONF.Min].Visible = false;
                    dataGridViewRegler.Columns[(int)DG_KONF.Max].Name = "Max";
                    dataGridViewRegler.Columns[(int)DG_KONF.Max].Visible = false;
                    dataGridViewRegler.Columns[(int)DG_KONF.Zone].Name = "Zone";
                    dataGridViewRegler.Columns[(int)DG_KONF.Zone].Visible = false;
                    dataGridViewRegler.Columns[(int)DG_KONF.Index].Name = "Index";
                    dataGridViewRegler.Columns[(int)DG_KONF.Index].Visible = false;
                    dataGridViewRegler.Columns[(int)DG_KONF.ZahlenWert].Name = "ZahlenWert";
                    dataGridViewRegler.Columns[(int)DG_KONF.ZahlenWert].Visible = false;
                    dataGridViewRegler.Columns[(int)DG_KONF.Exp].Name = "Exponent";
                    dataGridViewRegler.Columns[(int)DG_KONF.Exp].Visible = false;
                    dataGridViewRegler.Columns[(int)DG_KONF.Status].Name = "Status";
                    dataGridViewRegler.Columns[(int)DG_KONF.Status].Visible = false;


                }
            }
            // The node's Tag holds a 1-based zone or 0 for general nodes. For example, tag zone 3
            // gives AktZone 2 with AktAllgemein false, and tag 0 gives AktZone 0 with AktAllgemein
            // true.
            if (tmpZone > 0)
            {
                AktZone = tmpZone;
                AktZone--;
                AktAllgemein = false;
            }
            else
            {
                AktZone = 0;
                AktAllgemein = true;
            }

            textBoxUeberschrift.Text = Knoten.Text; 
            for (int i = 0; i < Regler.ParameterSatz.Count; i++)
            {
                cParameterListe PL = Regler.ParameterSatz[i];
                // Parameters with no data for the active zone are skipped before
                // IstParameterErlaubt can index past the end.
                if (PL.ParamSatzDaten.Count > AktZone)
                {
                    if (IstParameterErlaubt(PL, Knoten.Name, AktZone) == true)
                    {
                        DataGridViewRow dg = new DataGridViewRow() ;
                        DataGridViewCell[] cell = new DataGridViewCell[9];
                        

                        dg.Height = 200;
                        cell[(int)DG_KONF.Name] = new DataGridViewTextBoxCell();
                        cell[(int)DG_KONF.Name].Value = PL.Name;
                        // The value text is chosen in order of priority. A special text is shown
                        // when ST_TXTZAHL is set and the value equals the special-text position.
                        // Otherwise the scan text is shown for text parameters, a zone bit pattern
                        // for bit parameters, and otherwise the scaled number.
                        if (((PL.Status & ST_REGLER.ST_TXTZAHL) != 0) && (PL.ParamSatzDaten[AktZone].PosSondertextzeichen == PL.ParamSatzDaten[AktZone].Wert))
                        {
                            cell[(int)DG_KONF.Wert] = new DataGridViewTextBoxCell();
                            cell[(int)DG_KONF.Wert].Value = PL.ParamSatzDaten[AktZone].Sondertext;
                        }
                        else if ((PL.Status & ST_REGLER.ST_TXTPAR) != 0)
                        {
                            cell[(int)DG_KONF.Wert] = new DataGridViewTextBoxCell();
                            cell[(int)DG_KONF.Wert].Value = PL.ParamSatzDaten[AktZone].GetScanText(PL.ParamSatzDaten[AktZone].Wert);

                        }
                        else if ((PL.Status & ST_REGLER.ST_BIT_PARA) != 0)
                        {
                            string LocWert = "" ;
                             cell[(int)DG_KONF.Wert] = new DataGridViewTextBoxCell();
                            // Writes one character per zone: the zone number's last digit if its
                            // bit is set, otherwise "_". Example: 4 zones and value 5 (binary
                            // 0101) give "1_3_"; zone 10 shows as "0".
                            for (int sb = 0; sb <  Regler.Zonenzahl; sb++)
                             {
                                if ((PL.ParamSatzDaten[AktZone].Wert & (1 << sb)) == (1 << sb))
                                {
                                    LocWert += ((sb+1) % 10).ToString();
                                }
                                else
                                {
                                    LocWert += "_";
                                }

                             }

                             cell[(int)DG_KONF.Wert].Value = LocWert ;
                        }

                        else
                        {
                            cell[(int)DG_KONF.Wert] = new DataGridViewTextBoxCell();
                            cell[(int)DG_KONF.Wert].Value = FormatierteAusgabe(PL.ParamSatzDaten[AktZone].Wert, PL.ParamSatzDaten[AktZone].Exponent);
                        }
                        cell[(int)DG_KONF.Min] = new DataGridViewTextBoxCell();
                        cell[(int)DG_KONF.Min].Value = PL.ParamSatzDaten[AktZone].Min.ToString();
                        cell[(int)DG_KONF.Max] = new DataGridViewTextBoxCell();
                        cell[(int)DG_KONF.Max].Value = PL.ParamSatzDaten[AktZone].Max.ToString();
                        cell[(int)DG_KONF.Zone] = new DataGridViewTextBoxCell();
                        cell[(int)DG_KONF.Zone].Value = AktZone.ToString();
                        cell[(int)DG_KONF.Index] = new DataGridViewTextBoxCell();
                        // i is the position in Regler.ParameterSatz, not the grid row, because
                        // rows are only added for permitted parameters.
                        cell[(int)DG_KONF.Index].Value = i.ToString();
                        cell[(int)DG_KONF.ZahlenWert] = new DataGridViewTextBoxCell();
                        cell[(int)DG_KONF.ZahlenWert].Value = PL.ParamSatzDaten[AktZone].Wert;
                        cell[(int)DG_KONF.Exp] = new DataGridViewTextBoxCell();
                        cell[(int)DG_KONF.Exp].Value = PL.ParamSatzDaten[AktZone].Exponent ;
                        cell[(int)DG_KONF.Status] = new DataGridViewTextBoxCell();
                        cell[(int)DG_KONF.Status].Value = PL.ParamSatzDaten[AktZone].Status.ToString("X");
                        dg.Cells.AddRange(cell);
                        // dG auf ReadOnly
                        dg.Cells[(int)DG_KONF.Name].ReadOnly = true;
                        dg.Cells[(int)DG_KONF.Wert].ReadOnly = true;
                        dataGridViewRegler.Rows.Add(dg);
                    }
                }
            }
            // Only a saved row after the first is checked by name. If the parameter at that row
            // position has changed, the old selection is dropped.
            if (IndexSel > 0)
            {
                // Comparison

                if (dataGridViewRegler.Rows.Count > IndexSel)
                {
                    if ((string)dataGridViewRegler.Rows[IndexSel].Cells[(int)DG_KONF.Name].Value != TempText)
                    {
                        IndexSel = -1;
                    }
                }
            }

            if (Regler.ParameterSatz.Count > 0)
            {

                // When the node shows no parameters, the grid and every editing control are hidden
                // and the method returns before any selection is attempted.
                if (dataGridViewRegler.Rows.Count <= 0)
                {
                    dataGridViewRegler.Visible = false;
                    labelParametername.Visible = false;
                    listBoxEinst.Visible = false;
                    textBoxEinst.Visible = false;
                    buttonUp.Visible = false;
                    buttonDown.Visible = false;
                    radioButtonAus.Visible = false;
                    buttonEnter.Visible = false;
                    buttonCopy.Visible = false;
                    return;
                }

                if ((IndexSel != -1) && (dataGridViewRegler.Rows.Count > IndexSel))
                {
                    if (dataGridViewRegler.Rows[IndexSel].Visible == true)
                    {
                        // The saved cell is restored only if its row and column still exist in the
                        // rebuilt grid.
                        if ((dataGridViewRegler.RowCount > AkZeilenindex) && (dataGridViewRegler.ColumnCount > AkSpaltenindex))
                        {

                            dataGridViewRegler.CurrentCell = dataGridViewRegler[AkSpaltenindex, AkZeilenindex];

                        }

                        // Clearing and then setting Selected makes the row's selection state be
                        // set again even if it was already selected.
                        dataGridViewRegler.Rows[IndexSel].Selected = false;
                        dataGridViewRegler.Rows[IndexSel].Selected = true; 
                    }
                    else
                    {
                        // If the saved row is hidden, selection falls back to the first visible
                        // row. GetFirstRow returns -1 when none is visible, and nothing is
                        // selected then.
                        int ErsteSichtbareZeile = dataGridViewRegler.Rows.GetFirstRow(DataGridViewElementStates.Visible);
                        if (ErsteSichtbareZeile != -1)
                        {
                            dataGridViewRegler.Rows[ErsteSichtbareZeile].Selected = true;
                            dataGridViewRegler.CurrentCell = dataGridViewRegler.Rows[ErsteSichtbareZeile].Cells[(int)DG_KONF.Name];
                        }


                    }
                }
                else
                {
                    int ErsteSichtbareZeile = dataGridViewRegler.Rows.GetFirstRow(DataGridViewElementStates.Visible);
                    if (ErsteSichtbareZeile != -1)
                    {
                        dataGridViewRegler.Rows[ErsteSichtbareZeile].Selected = true;
                        dataGridViewRegler.CurrentCell = dataGridViewRegler.Rows[ErsteSichtbareZeile].Cells[(int)DG_KONF.Name];
                    }

                }
            }
        }

        /// <summary>
        /// Turns a parameter's status flags into follow-up communication jobs. ST_LDNEU wins over
        /// ST_LDALL, which wins over ST_LDZONE. Bw2 also carries the status so the job can read the
        /// other flags.
        /// </summary>
        private void LadeAbhaengigeParameter(ushort Status, Int16 ZoneAkt)
        {
            BW_Object Bw1 = new BW_Object(BW_AKTION.BW_KEINE_AKTION, 0, 0, 0, null);
            BW_Object Bw2 = new BW_Object(BW_AKTION.BW_KEINE_AKTION, 0, 0, 0, null);
            // Flags für Abhängige Aktionen aus Parameterwert Status übernehmen
            Bw2.ParameterStatus = Status;
            if ((Status & ST_REGLER.ST_LDNEU) != 0)
            {
                // This is the only case with two jobs. Loading the configuration is queued before
                // reading all parameters, so the read uses the new configuration.
                Bw1.Aktion = BW_AKTION.BW_KONFIG_LADEN;
                Bw2.Aktion = BW_AKTION.BW_ALLE_PARAMETER_LESEN;
            }
            else if ((Status & ST_REGLER.ST_LDALL) != 0)
            {
                Bw2.Aktion = BW_AKTION.BW_ABHAENGIGE_DATEN_NEU;
            }
            else if ((Status & ST_REGLER.ST_LDZONE) != 0)
            {
                Bw2.Aktion = BW_AKTION.BW_PARAMETERWERT_LESEN;
                Bw2.Zone = ZoneAkt;
            }
            // If a job was chosen, the progress bar starts and splitContainerMitte is left as it
            // is here. With no job it is enabled again at once, undoing the disable in
            // BearbeiteParameter.
            if (Bw2.Aktion != BW_AKTION.BW_KEINE_AKTION)
            {
                StarteProgressBar();
                timer4_Progressbar.Start();
                if (Bw1.Aktion != BW_AKTION.BW_KEINE_AKTION)
                {
                    SioQueue.Enqueue(Bw1);
                }
                SioQueue.Enqueue(Bw2);
            }
            else
            {
                splitContainerMitte.Enabled = true;
            }
        }
        
        /// <summary>
        /// Sends the value from numericUpDownEinst for the grid's current row as a write job.
        /// Nothing is sent if it equals the old value held in numericUpDownAlterWert. CurrentRow
        /// must not be null, because it is read before the try.
        /// </summary>
        private void BearbeiteParameter()
        {
            int index = dataGridViewRegler.CurrentRow.Index;
            // The hidden Index cell maps the grid row back to its entry in Regler.ParameterSatz,
            // since grid rows skip parameters that are not permitted.
            Int16 SelIndex = Convert.ToInt16(dataGridViewRegler.Rows[index].Cells[(int)DG_KONF.Index].Value);
            cParameterListe PL = Regler.ParameterSatz[SelIndex];
            try
            {
                // Values above 32767 are shifted into the signed 16-bit range with the same bit
                // pattern. Example: 65535 becomes -1 and 40000 becomes -25536.
                if (numericUpDownEinst.Value > 32767)
                {
                    numericUpDownEinst.Value -= 65536;
                }
                if (numericUpDownEinst.Value != numericUpDownAlterWert.Value)
                {
                    // The target address is the parameter's base address plus the 0-based active
                    // zone. For example, base 1000 in zone 3 (AktZone 2) writes to 1002.
                    ushort ModbusAdresse = (ushort)(PL.ModbusAdresse + AktZone);
                    // The middle area stays disabled while the write is pending, which blocks
                    // further edits until it is enabled again, as in LadeAbhaengigeParameter.
                    splitContainerMitte.Enabled = false;
                    // Casting a decimal to Int16 throws OverflowException outside the 16-bit range
                    // and drops any fraction. A failure is caught below and shown in a message
                    // box, and nothing is queued.
                    SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_PARAMETERWERT_UEBERTRAGEN, (Int16)(numericUpDownEinst.Value), ModbusAdresse,0, null));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, " E r r o r");
            }
        }
    }
}
