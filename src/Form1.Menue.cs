using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using QuaveFen.Properties;
using System.Resources;
using LibraryQuaveFen;

namespace QuaveFen
{
    public partial class Form1 : Form
    {
        /******************************************************************************************************
         * namesToolStripMenuItem_Click
         * 
         * Zonennamen-Datei (XML, cZonenTexte) laden
         * ***************************************************************************************************/
        private void namesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "XML files (*.xml)|*.xml";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.Title = namesToolStripMenuItem.Text.TrimEnd('.');

            if (openFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            // Read the same way LadeIniWerte reads the file at start. A file that cannot be read
            // leaves the names in use and the path remembered so far.
            try
            {
                Stream reader = File.OpenRead(openFileDialog1.FileName);
                using (reader)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(cZonenTexte));
                    ZonenTexte = (cZonenTexte)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                return;
            }
            IniSavePara.TextSavePathFile = openFileDialog1.FileName;  //wird beim nächsten Start wieder geladen

            if (ZonenTexte.KonfigNameText.Length > 0)
            {
                textBoxNameRegler.Text = ZonenTexte.KonfigNameText;
            }

            // InitTreeView rebuilds only when one of its cached values changed. Resetting the
            // cached mode forces the rebuild, also without zones, so the new names appear.
            ReglerZonenZahlAlt = 0; //Zähler löschen wg. Zonennamen!!
            ZonenKonfAktivAlt = !ZonenKonfAktiv;
            InitTreeView();
            if (treeView1.Nodes.Count > 0 && treeView1.Nodes[0].Nodes.Count > 0)
            {
                TreeNode helpNode = treeView1.Nodes[0].Nodes[0]; //damit Baumast erscheint
                treeView1.SelectedNode = helpNode;
                treeView1.Select();
            }
        }

        /******************************************************************************************************
         * optionsToolStripMenuItem_Click
         * 
         * Aktualisierung der Parameter (erlaubt, Zeit) und Laden beim Start einstellen
         * ***************************************************************************************************/
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // OK writes into IniSavePara; it is saved when the program closes. AutoLoadAtStart is
            // read into AutomaticLoadAtStart in Form1_Load, so it takes effect at the next start.
            OptionenDialog LoOptionen = new OptionenDialog(IniSavePara, LocRM, optionsToolStripMenuItem.Text.TrimEnd('.'));
            LoOptionen.ShowDialog(this);
            LoOptionen.Dispose();
        }

        /******************************************************************************************************
         * Sprachumstellung
         * 
         * ***************************************************************************************************/
        private void languageToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // A setting other than "de" or "en" left the culture of the system in use (see the
            // constructor), so the tick then follows the UI culture.
            string AktSprache = NeueSprache;
            if (AktSprache != "de" && AktSprache != "en")
            {
                AktSprache = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
            germanToolStripMenuItem.Checked = (AktSprache == "de");
            englishToolStripMenuItem.Checked = !germanToolStripMenuItem.Checked;
        }

        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SpracheSetzen("en");
        }

        private void germanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SpracheSetzen("de");
        }

        private void SpracheSetzen(string Sprache)
        {
            // The setting is read in the constructor at the next start (saved in
            // Form1_FormClosing). NeueSprache is what the worker sets for its own thread; the UI
            // culture now changes the texts read through LocRM from here on.
            QuaveFen.Properties.Settings.Default.Sprache = Sprache;
            NeueSprache = Sprache;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Sprache);
            MessageBox.Show(LocRM.GetString("StrSpracheBeimNeustart"), LocRM.GetString("StrMeldung"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /******************************************************************************************************
         * reglerInfoToolStripMenuItem_Click
         * 
         * Daten des angeschlossenen Reglers anzeigen
         * ***************************************************************************************************/
        private void reglerInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!ReglerOnline)
            {
                MessageBox.Show(LocRM.GetString("StrReglerOffline"));
                return;
            }
            // ReglerAktAngeschlossen is filled by BW_KONFIG_LADEN (reading the controller); before
            // that it holds no identity.
            if (ReglerAktAngeschlossen == null || ReglerAktAngeschlossen.IdentNummer == null)
            {
                MessageBox.Show(LocRM.GetString("StrKeineParameterGeladen"));
                return;
            }

            string SV;
            string SP;
            string InfoText;

            // Same formats as in ErzeugeDruckBild: 312 gives "03/12", 12345 gives "123-45".
            SV = string.Format("{0,4:00/00}", ReglerAktAngeschlossen.SoftwareVersion); //Softwareversion im Format nn-nn holen
            SP = string.Format("{0,6:###-##}", ReglerAktAngeschlossen.SprachVersion); //Regler-Sprachversion  im Format nnn-nn holen
            InfoText = LocRM.GetString("StrGeraeteID") + ": R" + ReglerAktAngeschlossen.ReglerTyp.ToString() + "   " + ReglerAktAngeschlossen.IdentNummer;
            if (IniSavePara.TCPAusgewaehlt)
            {
                InfoText = InfoText + "   IP-Adresse:" + IniSavePara.IP_Adresse;
            }
            InfoText = InfoText + "\n";
            InfoText = InfoText + "Software: " + ReglerAktAngeschlossen.TextGeraeteInfo + "  Version: " + SV + "  " + LocRM.GetString("StrSprache") + ": " + SP + "\n";
            if (ReglerAktAngeschlossen.SerienNummer != 0)
            {
                InfoText = InfoText + LocRM.GetString("StrSerienNr") + ": " + ReglerAktAngeschlossen.SerienNummer + "\n";
            }
            InfoText = InfoText + LocRM.GetString("StrGeraete") + " Info: " + ReglerAktAngeschlossen.TextExtInfo;

            MessageBox.Show(InfoText, reglerInfoToolStripMenuItem.Text.TrimEnd('.'), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /******************************************************************************************************
         * freigabeToolStripMenuItem_Click
         * 
         * Eingabe mit Freischaltcode freigeben (ST3) bzw. sperren (ST0)
         * ***************************************************************************************************/
        private void freigabeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string StatusText;
            EingabeDialog LoEingabe = new EingabeDialog(freigabeToolStripMenuItem.Text.TrimEnd('.'), LocRM.GetString("StrFreigabeCodeEingeben"), true, LocRM.GetString("StrAbbrechen"));

            if (LoEingabe.ShowDialog(this) != DialogResult.OK)
            {
                LoEingabe.Dispose();
                return;
            }

            // The right code toggles: locked input is released, released input is locked.
            if (LoEingabe.Eingabe == IniSavePara.FreischaltCode)
            {
                if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
                {
                    IniSavePara.FreigabeStufe = FREIGABE_ST.ST3;
                }
                else
                {
                    IniSavePara.FreigabeStufe = FREIGABE_ST.ST0;
                }
                StatusText = "";
            }
            else
            {
                StatusText = LocRM.GetString("StrFalscherFreischaltcode") + "\n\n";
            }
            LoEingabe.Dispose();

            if (IniSavePara.FreigabeStufe < FREIGABE_ST.ST1)
            {
                StatusText = StatusText + LocRM.GetString("StrNichtFrei");
            }
            else
            {
                StatusText = StatusText + LocRM.GetString("StrIstFrei");
            }
            MessageBox.Show(StatusText, freigabeToolStripMenuItem.Text.TrimEnd('.'));
        }

        /******************************************************************************************************
         * werkseinstellungToolStripMenuItem_Click
         * 
         * Regler auf Werkseinstellung setzen (nur online, nach Rückfrage)
         * ***************************************************************************************************/
        private void werkseinstellungToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!ReglerOnline)
            {
                MessageBox.Show(LocRM.GetString("StrReglerOffline"));
                return;
            }

            if (MessageBox.Show(LocRM.GetString("StrMoechtenSieDenRegler"), LocRM.GetString("StrAufWerkZuruecksetzen"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The worker sends it; RunWorkerCompleted marks the view asynchronous afterwards.
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_WERKSEINSTELLUNG_SETZEN));
            }
        }

        /******************************************************************************************************
         * lizenzToolStripMenuItem_Click
         * 
         * Freischaltcode für den Regler eingeben und an den Regler senden (auch von InitNeuenRegler)
         * ***************************************************************************************************/
        private void lizenzToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!ReglerOnline)
            {
                MessageBox.Show(LocRM.GetString("StrLizNurBeiAngeschlRegler"));
                return;
            }

            EingabeDialog LoEingabe = new EingabeDialog(lizenzierungToolStripMenuItem1.Text.TrimEnd('.'), LocRM.GetString("StrLizenzCodeEingeben"), false, LocRM.GetString("StrAbbrechen"));
            if (LoEingabe.ShowDialog(this) == DialogResult.OK)
            {
                // The code goes to the controller as typed. Its format and check byte are tested by
                // ErstelleByteArray in the worker, and the controller decides whether it unlocks;
                // RunWorkerCompleted reloads the configuration when it does.
                SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_LIZENZ_SCHREIBEN, 0, 0, 0, LoEingabe.Eingabe));
            }
            LoEingabe.Dispose();
        }

        /******************************************************************************************************
         * toolStripButtonInformation_Click
         * 
         * Information: Produktname und Version
         * ***************************************************************************************************/
        private void toolStripButtonInformation_Click(object sender, EventArgs e)
        {
            MessageBox.Show(Application.ProductName + "\n" + "Version " + Application.ProductVersion, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /******************************************************************************************************
         * toolStripButtonHilfe_Click
         * 
         * Hilfe: Hilfedatei neben dem Programm öffnen
         * ***************************************************************************************************/
        private void toolStripButtonHilfe_Click(object sender, EventArgs e)
        {
            // The file name is language dependent (StrHilfeDatei) and the file lies beside the
            // program. It opens with the program the system has for its type (under Mono on
            // Linux through xdg-open, since Process.Start refuses a document there).
            try
            {
                string HilfeDatei = Path.Combine(Application.StartupPath, LocRM.GetString("StrHilfeDatei"));
                if (File.Exists(HilfeDatei))
                {
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                        Process.Start("xdg-open", "\"" + HilfeDatei + "\"");
                    else
                        Process.Start(HilfeDatei);
                    return;
                }
            }
            catch (Exception)
            {
                // wie fehlende Datei: Meldung unten
            }
            MessageBox.Show(LocRM.GetString("StrKeineHilfe"));
        }
    }
}
