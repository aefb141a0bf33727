/*
 * Drives the controller communication workflow of the main form. UI handlers disable the toolbars,
 * clear the editor and enqueue BW_Object jobs on SioQueue. backgroundWorker1_DoWork takes one
 * BW_Object and dispatches on its Aktion to helpers that read or write the parameter set in Regler
 * over SerPort, storing Status and Value back into the same object.
 * backgroundWorker1_RunWorkerCompleted then updates the UI for that Aktion from those fields.
 * Worker and UI share state through fields such as Regler, MeldungsText,
 * ParameterListeInitiallisiert and SioMB.Cancel. ToolStripsDeaktivieren must run before
 * ToolStripsAktivieren, because the latter restores the states the former saved.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Xml.Serialization;
using LibraryQuaveFen;
using System.Globalization;
using System.Resources;
using Drawing = System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.IO;

namespace QuaveFen
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Serializes the whole Regler object as XML for type cRegler into the file picked in the
        /// save dialog. Nothing is written if the dialog is not confirmed with OK or if OpenFile
        /// returns null.
        /// </summary>
        private void ToolStripButtonSpeichern_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            // FilterIndex is one-based, so 1 preselects the xml entry of the filter string above.
            saveFileDialog1.FilterIndex = 1;
            // Makes the dialog put the process's current directory back after it closes.
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.Title = LocRM.GetString("StrKonfEinfuegen");
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                System.IO.Stream myStream;
                if ((myStream = saveFileDialog1.OpenFile()) != null)
                {
                    XmlSerializer ser = new XmlSerializer(typeof(cRegler));
                    ser.Serialize(myStream, Regler);
                    myStream.Close();
                }
            }
        }

        private void ToolStripButtonSchnittstelleKonfig_Click(object sender, EventArgs e)
        {
            KonfiguriereSchnittstelle();
        }

        /// <summary>
        /// Stores each button's current Enabled value in its Tag before disabling it, so
        /// ToolStripsAktivieren can return every button to its own earlier state rather than simply
        /// enabling all of them. The two methods must stay paired: a second call before
        /// ToolStripsAktivieren would save the already disabled state (false) into every Tag.
        /// </summary>
        private void ToolStripsDeaktivieren()
        {
            ToolStripButtonOeffnen.Tag = ToolStripButtonOeffnen.Enabled;
            ToolStripButtonOeffnen.Enabled = false;
            toolStripButtonSpeichern.Tag = toolStripButtonSpeichern.Enabled;
            toolStripButtonSpeichern.Enabled = false;
            toolStripButtonDrucken.Tag = toolStripButtonDrucken.Enabled;
            toolStripButtonDrucken.Enabled = false;
            ToolStripButtonReglerLesen.Tag = ToolStripButtonReglerLesen.Enabled;
            ToolStripButtonReglerLesen.Enabled = false;
            toolStripButtonReglerSchreiben.Tag = toolStripButtonReglerSchreiben.Enabled;
            toolStripButtonReglerSchreiben.Enabled = false;
            toolStripButtonSchnittstelleKonfig.Tag = toolStripButtonSchnittstelleKonfig.Enabled;
            toolStripButtonSchnittstelleKonfig.Enabled = false;
            toolStripDropDownButtonExtras.Tag = toolStripDropDownButtonExtras.Enabled;
            toolStripDropDownButtonExtras.Enabled = false;
            toolStripButtonVisualisierung.Tag = toolStripButtonVisualisierung.Enabled;
            toolStripButtonVisualisierung.Enabled = false;
            // The cancel button is only visible while a job runs; ToolStripsAktivieren hides it
            // again.
            toolStripButtonAbbruch.Visible = true;
            buttonVisKonf.Enabled = false;
        }

        /// <summary>
        /// Unboxes each Tag back to bool. This needs ToolStripsDeaktivieren to have run first: a
        /// Tag that was never set is null, and unboxing null throws a NullReferenceException.
        /// </summary>
        private void ToolStripsAktivieren()
        {
            ToolStripButtonOeffnen.Enabled = (bool)ToolStripButtonOeffnen.Tag;
            toolStripButtonSpeichern.Enabled = (bool)toolStripButtonSpeichern.Tag;
            toolStripButtonDrucken.Enabled = (bool)toolStripButtonDrucken.Tag;
            ToolStripButtonReglerLesen.Enabled = (bool)ToolStripButtonReglerLesen.Tag;
            toolStripButtonReglerSchreiben.Enabled = (bool)toolStripButtonReglerSchreiben.Tag;
            toolStripButtonSchnittstelleKonfig.Enabled = (bool)toolStripButtonSchnittstelleKonfig.Tag;
            toolStripDropDownButtonExtras.Enabled = (bool)toolStripDropDownButtonExtras.Tag;
            toolStripButtonVisualisierung.Enabled = (bool)toolStripButtonVisualisierung.Tag;
            toolStripButtonAbbruch.Visible = false;
            // Unlike the toolbar buttons, buttonVisKonf is not restored from a saved state but
            // always enabled.
            buttonVisKonf.Enabled = true;
        }

        /// <summary>
        /// Starts a full read from the controller. It blanks the editor, marks the data as
        /// asynchronous, locks the toolbars, starts the progress timer and queues a configuration
        /// load followed by a full parameter read.
        /// </summary>
        private void ToolStripButtonReglerLesen_Click(object sender, EventArgs e)
        {
            splitContainerMitte.Enabled = false;

            // Clearing the grid, the tree selection and every value editor prevents values from
            // the previously loaded parameter set from staying visible or editable during the
            // read.
            dataGridViewRegler.Rows.Clear();
            treeView1.SelectedNode = null;

            listBoxEinst.Items.Clear();
            listBoxEinst.Visible = false;
            textBoxEinst.Visible = false;
            checkedListBox1aa.Visible = false;
            checkedListBox1ab.Visible = false;
            checkedListBox1b.Visible = false;
            checkedListBox2a.Visible = false;
            checkedListBox2b.Visible = false;
            checkedListBox3.Visible = false;
            checkedListBox4.Visible = false;
            labelMin.Visible = false;
            labelMax.Visible = false;
            buttonUp.Visible = false;
            buttonDown.Visible = false;
            radioButtonAus.Visible = false;
            buttonEnter.Visible = false;
            buttonCopy.Visible = false;
            buttonEnter.BackColor = PAN.Blau;
            buttonEnter.ForeColor = Color.White;
            labelParametername.Visible = false;

            // The data stays marked asynchronous until the completion handler for
            // BW_ALLE_PARAMETER_LESEN succeeds with Status 1 and a non-empty parameter set.
            ReglerSynchron = false;
            buttonSynchron.Text = LocRM.GetString("StrAsynchron");
            buttonSynchron.BackColor = Color.Orange;

            ToolStripsDeaktivieren();
            timer4_Progressbar.Enabled = true;
            timer4_Progressbar.Start();

            // Reihenfolge beachten:
#pragma warning disable 612
            SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_KONFIG_LADEN));
            SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_ALLE_PARAMETER_LESEN));
#pragma warning restore 612
        }

        /// <summary>
        /// Applies the same lockout as the read button, but without clearing the editor or queueing
        /// a job. The caller has to make sure a completion branch that calls ToolStripsAktivieren
        /// follows, or the toolbars stay disabled.
        /// </summary>
        public void StarteProgressBar()
        {
            ToolStripsDeaktivieren();
            splitContainerMitte.Enabled = false;
            timer4_Progressbar.Start();
        }

        /// <summary>
        /// Runs on the worker thread in three steps. It builds the parameter list, reads the data
        /// for all parameters, then reads the scan texts. Each helper returns the Regler object,
        /// which is assigned back before the next step. MeldungsText is updated before each step so
        /// the status bar can show progress.
        /// </summary>
        private void LadeAlleParameter()
        {
            MeldungsText = LocRM.GetString("StrListeLaden");
            Regler = InitialisiereParameterListe(SerPort, Regler);
            // Set only after the list was built. If InitialisiereParameterListe throws, the flag
            // stays false, and the zone configuration load does a full load again.
            ParameterListeInitiallisiert = true;
            MeldungsText = LocRM.GetString("StrParaDatenLesen");
            Regler = LadeDatensatz(SerPort, Regler, ST_REGLER.ST_EGAL, -1, 0);
            MeldungsText = LocRM.GetString("StrScanTexteLesen");
            Regler = ScanTexteLesen(SerPort, Regler, ST_REGLER.ST_EGAL, -1, 0);
            MeldungsText = LocRM.GetString("StrParameterGelesen");
        }

        /// <summary>
        /// Repeats only the data and scan-text passes, filtered with ST_ABHAENG instead of ST_EGAL.
        /// It does not rebuild the parameter list or touch ParameterListeInitiallisiert.
        /// </summary>
        private void LadeDatenNeu()
        {
            MeldungsText = LocRM.GetString("StrParaDatenLesen");
            Regler = LadeDatensatz(SerPort, Regler, ST_REGLER.ST_ABHAENG, -1, 0);
            MeldungsText = LocRM.GetString("StrScanTexteLesen");
            Regler = ScanTexteLesen(SerPort, Regler, ST_REGLER.ST_ABHAENG, -1, 0);
            MeldungsText = LocRM.GetString("StrParameterGelesen");
        }

        /// <summary>
        /// Reads one zone, or the configuration parameters, with the given status and dependency
        /// filter. When ScantexteAuch is false, the scan-text pass is skipped.
        /// </summary>
        private void LadeEineZoneNeu(UInt16 ParameterStatus, Int16 ZoneAkt, UInt16 Abhaengigkeit, Boolean ScantexteAuch)
        {
            // The mask test only matches when every bit of ST_KONFPAR is set in ParameterStatus.
            // Otherwise the message names the zone one-based, so ZoneAkt 0 is shown as zone 1.
            if ((ParameterStatus & ST_REGLER.ST_KONFPAR) == ST_REGLER.ST_KONFPAR)
            {
                MeldungsText = LocRM.GetString("StrKonfParaLesen");
            }
            else
            {
                MeldungsText = LocRM.GetString("StrParaDatenZone") + (ZoneAkt + 1).ToString() + LocRM.GetString("StrLesen");
            }
            Regler = LadeDatensatz(SerPort, Regler, Abhaengigkeit, ZoneAkt, ParameterStatus);
            if (ScantexteAuch)
            {
                MeldungsText = LocRM.GetString("StrScanTexteLesen");
                Regler = ScanTexteLesen(SerPort, Regler, Abhaengigkeit, ZoneAkt, ParameterStatus);
            }
            MeldungsText = LocRM.GetString("StrParameterGelesen");
        }

        /// <summary>
        /// Writes the whole parameter set. Success is not returned here; the completion handler
        /// reads Regler.UebertragungOK to choose its message and icon.
        /// </summary>
        private void SchreibeAlleParameter()
        {
            MeldungsText = LocRM.GetString("StrParaDatenSchreiben");
            ParameterSchreiben(SerPort, Regler);
            MeldungsText = LocRM.GetString("StrParameterGeschrieben");
        }

        /// <summary>
        /// Copies the zero-based source zone onto other zones. It first looks for the first
        /// parameter whose ModbusAdresse is 32000. If such a parameter exists, only zones holding
        /// the same value for it as the source zone are copied to; if it does not exist, every
        /// other zone is. Example: Zonenzahl 4, Quellzone 1, values of that parameter per zone
        /// 2,2,3,2: zones 0 and 3 receive the copy, reported as "zone 2 to zone 1" and "zone 2 to
        /// zone 4", and zone 2 is skipped.
        /// </summary>
        private void KopiereAlleZonen(Int16 Quellzone)
        {
            MeldungsText = LocRM.GetString("StrAlleZonenKopieren");
            Int16 i;
            Int16 ZonengruppeIndex = -1;
            for (i = 0; i < Regler.ParameterSatz.Count; i++)
            {
                if (Regler.ParameterSatz[i].ModbusAdresse == 32000)
                {
                    ZonengruppeIndex = i;
                    break;
                }
            }
            for (i = 0; i < Regler.Zonenzahl; i++)
            {
                if (i != Quellzone)
                {
                    // The short-circuit on ZonengruppeIndex == -1 keeps the list from being
                    // indexed with -1 when no parameter with address 32000 exists.
                    if (ZonengruppeIndex == -1 || Regler.ParameterSatz[ZonengruppeIndex].ParamSatzDaten[i].Wert == Regler.ParameterSatz[ZonengruppeIndex].ParamSatzDaten[Quellzone].Wert)
                    {
                        MeldungsText = LocRM.GetString("StrKopiereZone") + (Quellzone + 1).ToString() + LocRM.GetString("StrAufZone") + (i + 1).ToString();
                        KopiereZone(SerPort, Regler, Quellzone, i);
                    }
                }
            }
            MeldungsText = LocRM.GetString("StrZonenKopiert");
        }

        /// <summary>
        /// Loads setpoints, process image and exponents into Zonenliste by reference, plus the
        /// second-setpoint flag and the alarm configuration. Nothing is loaded unless
        /// Regler.LizenzierungOK is set. It is called from the worker for BW_DATEN_UEBERSICHT_INIT
        /// and also from the completion handler after BW_KONFIG_LADEN.
        /// </summary>
        private void InitUebersicht()
        {
            if (Regler.LizenzierungOK)
            {
                LadeProzessSollwerte(SerPort, ref Zonenliste, Regler);
                LadeProzessabbild(SerPort, ref Zonenliste, Regler);
                LadeProzessExponenten(SerPort, ref Zonenliste, Regler);
                LadeParaSollwert2Aktiv(SerPort, Regler, ref Sollwert2Aktiv);
                LeseAlarmKonfig(SerPort, Regler);
            }
        }

        /// <summary>
        /// Runs one queued job. The UI culture of the worker thread follows NeueSprache so
        /// framework messages, such as errors when opening the port, come out in the chosen
        /// language; any value other than "de" or "en" leaves the culture unchanged. ArgObj.Status
        /// is set to 1 only when the selected action finishes without an exception. Errors are
        /// shown directly with MessageBoxOptions.ServiceNotification, which needs no owner window.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            BW_Object ArgObj = e.Argument as BW_Object;
            try
            {
                // Sprache für Frameworkmeldungen einstellen, z.B. OpenPort-Fehlermeldungen
                if (NeueSprache == "de")
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
                }
                else if (NeueSprache == "en")
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                }
                switch (ArgObj.Aktion)
                {
                    case BW_AKTION.BW_ZONENKONFIG_LADEN:
                        // If the parameter list has never been built, a full load replaces the
                        // single-zone read. The zone arrives one-based in this job and is
                        // converted, so Zone 3 becomes index 2. The next two jobs pass ArgObj.Zone
                        // unchanged, so their zones are already zero-based.
                        if (!ParameterListeInitiallisiert)
                        {
                            LadeAlleParameter();
                        }
                        else
                        {
                            LadeEineZoneNeu(ArgObj.ParameterStatus, (Int16)(ArgObj.Zone - 1), ST_REGLER.ST_EGAL, true);
                        }
                        break;
                    case BW_AKTION.BW_ALLE_PARAMETER_LESEN:
                        LadeAlleParameter();
                        break;
                    case BW_AKTION.BW_ABHAENGIGE_DATEN_NEU:
                        LadeDatenNeu();
                        break;
                    case BW_AKTION.BW_PARAMETERWERT_LESEN:
                        LadeEineZoneNeu(ArgObj.ParameterStatus, ArgObj.Zone, ST_REGLER.ST_ABHAENG, true);
                        break;
                    case BW_AKTION.BW_1_ZONENWERT_LESEN:
                        // Same single-zone read as the case above but with ST_EGAL instead of
                        // ST_ABHAENG, and without the scan-text pass.
                        LadeEineZoneNeu(ArgObj.ParameterStatus, ArgObj.Zone, ST_REGLER.ST_EGAL, false);
                        break;
                    case BW_AKTION.BW_ALLE_PARAMETER_SCHREIBEN:
                        SchreibeAlleParameter();
                        break;
                    case BW_AKTION.BW_KONFIG_LADEN:
                        MeldungsText = LocRM.GetString("StrKonfigLaden");
                        // The loader's result is kept in ReglerAktAngeschlossen. The completion
                        // handler for this job then runs InitNeuenRegler.
                        ReglerAktAngeschlossen = LadeReglerKonfiguration(SerPort,Regler);
                        break;
                    case BW_AKTION.BW_ZYKLISCH:
                        ZyklischeBearbeitung();
                        break;
                    case BW_AKTION.BW_TCP_OPEN:
                        // TryToConnect is true only while the connection attempt runs. The old TCP
                        // connection is closed before connecting again, and the whole attempt is
                        // skipped unless TCP is selected in IniSavePara.
                        TryToConnect = true;
                        if (IniSavePara.TCPAusgewaehlt)
                        {
                            MeldungsText = LocRM.GetString("StrTCPVerbindungsVersuch");
                            TCP_MB.cTCPModbus_Closing();
                            TCP_MB.Connect_TCP();
                        }
                        TryToConnect = false;
                        break;
                    case BW_AKTION.BW_PROZESSWERT_UEBERTRAGEN:
                        // Value is passed both as the value to send and by reference, so the
                        // helper can replace it with the value the completion handler later
                        // reports. BW_PARAMETERWERT_UEBERTRAGEN below makes the same call; the two
                        // jobs differ only in their completion handling.
                        UebertrageWert(ArgObj.Value, ArgObj.ModbusAdr, SerPort, Regler, ref ArgObj.Value);
                        break;
                    case BW_AKTION.BW_DATEN_UEBERSICHT_INIT:
                        InitUebersicht();
                        break;
                    case BW_AKTION.BW_PARAMETERWERT_UEBERTRAGEN:
                        UebertrageWert(ArgObj.Value, ArgObj.ModbusAdr, SerPort, Regler, ref ArgObj.Value);
                        break;
                    case BW_AKTION.BW_ZONE_KOPIEREN:
                        // For this job Value carries the zero-based source zone and Zone the
                        // zero-based target zone; both are shown plus one.
                        MeldungsText = LocRM.GetString("StrKopiereZone") + (ArgObj.Value + 1).ToString() + LocRM.GetString("StrAufZone") + (ArgObj.Zone + 1).ToString();
                        KopiereZone(SerPort, Regler, ArgObj.Value, ArgObj.Zone);
                        MeldungsText = LocRM.GetString("StrZoneKopiert");
                        break;
                    case BW_AKTION.BW_ALLE_ZONEN_KOPIEREN:
                        KopiereAlleZonen(ArgObj.Value);
                        break;
                    case BW_AKTION.BW_DEZENTRALE_DATEN_SCHREIBEN:
                        SchreibeWert(ArgObj.Value, ArgObj.ModbusAdr, SerPort, Regler);
                        break;
                    case BW_AKTION.BW_LIZENZ_SCHREIBEN:
                        // The license result comes back in ArgObj.Value through the ref argument;
                        // the completion handler tests its bit 0.
                        LizenzSchreiben(SerPort, ArgObj.Code, Regler,ref ArgObj.Value);
                        break;
                    case BW_AKTION.BW_WERKSEINSTELLUNG_SETZEN:
                        // The result is converted to Int16 so the completion handler can test it
                        // against 0.
                        ArgObj.Value = Convert.ToInt16(WerkseinstellungSetzen(SerPort, Regler));
                        break;
                    case BW_AKTION.BW_KEINE_AKTION:
                        break;
                }
                // Status 1 is reached only when no exception was thrown above, so the completion
                // branches that check Status == 1 treat a failed job as unsuccessful.
                ArgObj.Status = 1;
            }
            catch (UserCancelExeption CancelEx)
            {
                // A UserCancelExeption produces no dialog while backgroundWorker_Cancel is set.
                if (!backgroundWorker_Cancel)
                    System.Windows.Forms.MessageBox.Show(CancelEx.Message, LocRM.GetString("StrAbbruch"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }
            catch (ControllerDisabledException ModbusTCPEx)
            {
                MessageBox.Show(LocRM.GetString("StrErrorModbusTCPDisabled"),
                    LocRM.GetString("StrFehler"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                // Besides the fixed dialog text, the exception detail is put into MeldungsText so
                // the status bar shows it.
                MeldungsText = LocRM.GetString("StrFehler") + " " + ModbusTCPEx.Message;
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.MessageBox.Show(Ex.Message, LocRM.GetString("StrFehler"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }
            // Set after the try/catch so the completion handler receives the job object on both
            // success and failure.
            e.Result = ArgObj;
        }

        /// <summary>
        /// Updates the UI after a job, choosing by Aktion. Most branches stop the progress timer,
        /// and the read, write, zone-configuration and copy branches also re-enable the toolbars. A
        /// set SioMB.Cancel flag is cleared and the normal refresh skipped, except in the copy
        /// branch, which refreshes the selected node anyway. ProgressBar1 is reset at the end for
        /// every action.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BW_Object ResultObj = e.Result as BW_Object;
            switch (ResultObj.Aktion)
            {
                // Verbindungsversuch
                case BW_AKTION.BW_TCP_OPEN:
                    // Wenn die verbindung fehlgeschlagen ist schließen wir sofort wieder
                    // und sagen Bescheid
                    if (!TCP_MB.Is_TCP_Connected())
                    {
                        // A failed connection marks the controller offline and ends cyclic
                        // processing.
                        ReglerOnline = false; 
                        ZyklischeBearbeitungEnde();
                    }
                    else
                    {
                        MeldungsText = LocRM.GetString("StrTCPVerbunden");
                    }
                    timer4_Progressbar.Stop();
                    break;
                // Regler lesen, Regler zurücksetzen und Kommunikationsfehler
                case BW_AKTION.BW_ALLE_PARAMETER_LESEN:
                case BW_AKTION.BW_ABHAENGIGE_DATEN_NEU:
                case BW_AKTION.BW_PARAMETERWERT_LESEN:
                case BW_AKTION.BW_1_ZONENWERT_LESEN:
                    ToolStripsAktivieren();
                    timer4_Progressbar.Stop();

                    if (SioMB.Cancel)
                    {
                        SioMB.Cancel = false;
                    }
                    else
                    {
                        // The tree and header are rebuilt after each read that was not cancelled,
                        // even when Status is not 1.
                        CheckEbenenTreeView();
                        // Baumstruktur neu aufbauen
                        InitTreeView();
                        // Kopfzeile im Hauptfenster schreiben
                        LadeKopfZeile();

                        if (ResultObj.Status == 1 && Regler.ParameterSatz.Count != 0)
                        {
                            // treeView1.Nodes[0] is expected to exist after InitTreeView. An
                            // already selected node is shown again with the new values; otherwise
                            // the first child of the root node is selected.
                            if (treeView1.SelectedNode != null)
                                ZeigeAn(treeView1.SelectedNode);
                            else if (treeView1.Nodes[0].Nodes.Count > 0)
                            {
                                TreeNode TempTreeNode = treeView1.Nodes[0].Nodes[0];
                                treeView1.SelectedNode = TempTreeNode;
                                treeView1.Select();
                            }
                            // Synchronous state and the write, enter and copy controls are enabled
                            // only after a successful read that returned at least one parameter.
                            buttonSynchron.Text = LocRM.GetString("StrSynchron");
                            buttonSynchron.BackColor = Color.PaleGreen;
                            ReglerSynchron = true;
                            toolStripButtonReglerSchreiben.Enabled = true;
                            splitContainerMitte.Enabled = true;
                            buttonEnter.Enabled = true;
                            buttonCopy.Enabled = true;
                            panel2.BackColor = Color.Black;
                        }
                    }
                    // Re-enabled in every path, including cancel and failure, so the editor area
                    // is not left locked after a read.
                    splitContainerMitte.Enabled = true;
                    break;
                case BW_AKTION.BW_ALLE_PARAMETER_SCHREIBEN:
                    ToolStripsAktivieren();
                    timer4_Progressbar.Stop();

                    string stringMsg;
                    MessageBoxIcon IconMsg;
                    // The result message is shown even when the write was cancelled;
                    // UebertragungOK alone chooses the text and icon.
                    if (Regler.UebertragungOK)
                    {
                        stringMsg = LocRM.GetString("StrAlleParameterGeschrieben");
                        IconMsg = MessageBoxIcon.Asterisk;
                    }
                    else
                    {
                        stringMsg = LocRM.GetString("StrFehlerParameterSchreiben");
                        IconMsg = MessageBoxIcon.Error;
                    }
                    MessageBox.Show(stringMsg, LocRM.GetString("StrParameterSchreiben"), MessageBoxButtons.OK, IconMsg);

                    if (SioMB.Cancel)
                    {
                        SioMB.Cancel = false;
                    }
                    else if (ResultObj.Status == 1 && Regler.ParameterSatz.Count != 0)
                    {
                        buttonSynchron.Text = LocRM.GetString("StrSynchron");
                        buttonSynchron.BackColor = Color.PaleGreen;
                        ReglerSynchron = true;
                        toolStripButtonReglerSchreiben.Enabled = true;
                        splitContainerMitte.Enabled = true;
                        buttonEnter.Enabled = true;
                        buttonCopy.Enabled = true;
                        panel2.BackColor = Color.Black;
                    }

                    splitContainerMitte.Enabled = true;
                    break;
                case BW_AKTION.BW_ZONENKONFIG_LADEN:
                    ToolStripsAktivieren();
                    timer4_Progressbar.Stop();

                    if (SioMB.Cancel)
                    {
                        SioMB.Cancel = false;
                    }
                    else
                    {
                        CheckEbenenTreeView();
                        // Baum bekommt wieder die alten und neuen Parameter zugewiesen (Lesezugriff)
                        InitTreeView();

                        if (ResultObj.Status == 1 && Regler.ParameterSatz.Count != 0)
                        {
                            // Markierung von Parameter in TreeView löschen
                            if (treeView1.Nodes[0].Nodes.Count > 0)
                            {
                                TreeNode TempTreeNode= treeView1.Nodes[0].Nodes[0];
                                treeView1.SelectedNode = TempTreeNode;
                                treeView1.Select();
                                 
                                // Selecting the first child and then the root node leaves the root
                                // selected, so no parameter entry stays selected after the zone
                                // configuration reload.
                                TempTreeNode = treeView1.Nodes[0];
                                treeView1.SelectedNode = TempTreeNode;
                                treeView1.Select();
                            }
                            // panelRechts is made visible here; no other branch touches it.
                            panelRechts.Visible = true;
                            buttonSynchron.Text = LocRM.GetString("StrSynchron");
                            buttonSynchron.BackColor = Color.PaleGreen;
                            ReglerSynchron = true;
                            toolStripButtonReglerSchreiben.Enabled = true;
                            splitContainerMitte.Enabled = true;
                            buttonEnter.Enabled = true;
                            buttonCopy.Enabled = true;
                            panel2.BackColor = Color.Black;
                        }
                    }
                    splitContainerMitte.Enabled = true;
                    break;
                case BW_AKTION.BW_KONFIG_LADEN:
                    // Runs on the completion side with this handler's own sender and event
                    // arguments, before InitUebersicht loads the overview data.
                    InitNeuenRegler(sender, e);
                    InitUebersicht();
                    timer4_Progressbar.Stop();
                    MeldungsText = LocRM.GetString("StrKonfigurationGeladen");
                    break;
                case BW_AKTION.BW_ZYKLISCH:
                    // Zones are refreshed only when the visualization is active,
                    // splitContainerMitte is not inside panelMitte, the controller has an
                    // IdentNummer and licensing is OK. setzeZone is then called once for each
                    // control index in panelMitte.
                    if (IniSavePara.VisualisierungAktiv && !panelMitte.Controls.Contains(splitContainerMitte) && Regler.IdentNummer != null && Regler.LizenzierungOK)
                    {
                        for (int i = 0; i < panelMitte.Controls.Count; i++)
                        {
                            setzeZone(i);
                        }
                    }

                    if (AutomaticLoadAtStart && ReglerOnline)
                    {
                        // The flag is cleared before the read click is triggered, so the automatic
                        // load at start runs only once, and only after the controller is online.
                        AutomaticLoadAtStart = false;
                        ToolStripButtonReglerLesen_Click(sender, e);
                    }

                    ZyklischeBearbeitungEnde();
                    break;
                case BW_AKTION.BW_PROZESSWERT_UEBERTRAGEN:
                    timer4_Progressbar.Stop();
                    // On failure the value is not stored; instead a Tab keystroke is sent to the
                    // active control.
                    if (ResultObj.Status != 1)
                    {
                        System.Windows.Forms.SendKeys.Send("{TAB}");
                    }
                    else
                    {
                        // The high byte of the address selects the parameter and the low byte is
                        // used as the index into its ParamSatzDaten. Example: 0x2103 gives high
                        // 0x21 and low 3, updating entry 3 of the parameter with ModbusAdresse
                        // 8448 (0x2100); 36608 is 0x8F00. For any other high byte the local
                        // parameter set is not updated.
                        byte pLOW = LibFu.LOW_BYTE(ResultObj.ModbusAdr);
                        byte pHIGH = LibFu.HIGH_BYTE(ResultObj.ModbusAdr);
                        switch (pHIGH)
                        {
                            case 0x21: // Parameter 129=Absolute Sollwertgrenze Min & 130=Absolute Sollwertgrenze Max
                                foreach (cParameterListe tmpPara in Regler.ParameterSatz)
                                {
                                    if (tmpPara.ModbusAdresse == 8448)
                                    {
                                        tmpPara.ParamSatzDaten[pLOW].Wert = ResultObj.Value;
                                        break;
                                    }
                                }
                                break;
                            case 0x8F: // Parameter 145=Ausgangsgrenze Min & 146=Ausgangsgrenze Max
                                foreach (cParameterListe tmpPara in Regler.ParameterSatz)
                                {
                                    if (tmpPara.ModbusAdresse == 36608)
                                    {
                                        tmpPara.ParamSatzDaten[pLOW].Wert = ResultObj.Value;
                                        break;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case BW_AKTION.BW_DATEN_UEBERSICHT_INIT:
                case BW_AKTION.BW_DEZENTRALE_DATEN_SCHREIBEN:
                    timer4_Progressbar.Stop();
                    break;
                case BW_AKTION.BW_PARAMETERWERT_UEBERTRAGEN:
                    timer4_Progressbar.Stop();
                    // The parameter index and exponent are read from the current grid row, so the
                    // row that started the transfer must still be current. If the returned value
                    // equals numericUpDownAlterWert, only the editor is re-enabled. Assigning a
                    // value outside that control's Minimum and Maximum throws.
                    int Zeile = dataGridViewRegler.CurrentRow.Index;
                    Int16 ParaIndex = Convert.ToInt16(dataGridViewRegler.Rows[Zeile].Cells[(int)DG_KONF.Index].Value);
                    Int16 Exponent = Convert.ToInt16(dataGridViewRegler.Rows[Zeile].Cells[(int)DG_KONF.Exp].Value);
                    cParameterListe Para = Regler.ParameterSatz[ParaIndex];
                    Int16 NeuerWert = ResultObj.Value;

                    // Absichern, dass der Nutzer der reinen Anzeige oder einer spezielle Anzeige der selben Parameter nicht vertut
                    if (numericUpDownAlterWert.Value != NeuerWert)
                    {
                        numericUpDownAlterWert.Value = NeuerWert;
                        Regler.ParameterSatz[ParaIndex].ParamSatzDaten[AktZone].Wert = NeuerWert;
                        dataGridViewRegler.Rows[Zeile].Cells[(int)DG_KONF.ZahlenWert].Value = NeuerWert.ToString();

                        // Anzeige des Dialogs aktualisieren
                        if ((Para.Status & ST_REGLER.ST_TXTZAHL) != 0 && Para.ParamSatzDaten[AktZone].PosSondertextzeichen == Para.ParamSatzDaten[AktZone].Wert)
                        {
                            dataGridViewRegler.Rows[Zeile].Cells[(int)DG_KONF.Wert].Value = Para.ParamSatzDaten[AktZone].Sondertext;
                        }
                        else if ((Para.Status & ST_REGLER.ST_TXTPAR) != 0)
                        {
                            dataGridViewRegler.Rows[Zeile].Cells[(int)DG_KONF.Wert].Value = Para.ParamSatzDaten[AktZone].GetScanText(Para.ParamSatzDaten[AktZone].Wert);
                        }
                        else if ((Para.Status & ST_REGLER.ST_BIT_PARA) != 0)
                        {
                            String Zahlenkette = "";
                            for (int i = 0; i < Regler.Zonenzahl; i++)
                            {
                                // Builds one character per zone: the last digit of the one-based
                                // zone number if its bit is set, otherwise "_". Example: Zonenzahl
                                // 4 and NeuerWert 5 (binary 0101) give "1_3_". Zone 10 is shown as
                                // "0".
                                if ((NeuerWert & (1 << i)) == (1 << i))
                                {
                                    Zahlenkette = Zahlenkette + ((i + 1) % 10).ToString();
                                }
                                else
                                {
                                    Zahlenkette = Zahlenkette + "_";
                                }
                            }
                            dataGridViewRegler.Rows[Zeile].Cells[(int)DG_KONF.Wert].Value = Zahlenkette;
                        }
                        else
                        {
                            dataGridViewRegler.Rows[Zeile].Cells[(int)DG_KONF.Wert].Value = FormatierteAusgabe(NeuerWert, Exponent);
                        }
                        // Dependent parameters are reloaded using this parameter's status and the
                        // current zone.
                        LadeAbhaengigeParameter(Regler.ParameterSatz[ParaIndex].Status, AktZone);
                    }
                    else
                    {
                        splitContainerMitte.Enabled = true;
                    }
                    break;
                case BW_AKTION.BW_ZONE_KOPIEREN:
                case BW_AKTION.BW_ALLE_ZONEN_KOPIEREN:
                    ToolStripsAktivieren();
                    splitContainerMitte.Enabled = true;
                    timer4_Progressbar.Stop();
                    if (SioMB.Cancel)
                    {
                        SioMB.Cancel = false;
                    }
                    if (treeView1.SelectedNode != null)
                    {
                        // The selected node is shown again so the grid reflects the copied values.
                        ZeigeAn(treeView1.SelectedNode);
                    }
                    break;
                case BW_AKTION.BW_LIZENZ_SCHREIBEN:
                    // Only when bit 0 of Value is clear is a configuration reload queued and the
                    // information message shown. For example, Value 2 takes this path, while 1 or
                    // 3 do nothing.
                    if ((ResultObj.Value & 0x01) != 1)
                    {
                        SioQueue.Enqueue(new BW_Object(BW_AKTION.BW_KONFIG_LADEN));
                        System.Windows.Forms.MessageBox.Show(LocRM.GetString("StrReglerIstFreigeschaltet"), LocRM.GetString("StrMeldung"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
                case BW_AKTION.BW_WERKSEINSTELLUNG_SETZEN:
                    // A nonzero result marks the loaded data as asynchronous, in the same way the
                    // read button does before reading.
                    if (ResultObj.Value != 0)
                    {
                        ReglerSynchron = false;
                        buttonSynchron.Text = LocRM.GetString("StrAsynchron");
                        buttonSynchron.BackColor = Color.Orange;
                    }
                    break;
                case BW_AKTION.BW_KEINE_AKTION:
                    break;
            }
            ProgressBar1.Value = 0;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            displayTime();
        }

        /// <summary>
        /// Shows the time and publishes MeldungsText in the status bar. The worker thread only
        /// writes the MeldungsText field, and this timer tick copies it to the label. While
        /// MeldungTextBlock is set, the label keeps its current text.
        /// </summary>
        private void displayTime()
        {
            toolStripStatusLabelZeit.Text = DateTime.Now.ToLongTimeString();
            if (!MeldungTextBlock)
            {
                toolStripStatusLabelStatus.Text = MeldungsText;
            }
        }

        /// <summary>
        /// Creates a tree node whose Name is the key used for key-based lookup, with a TagClass
        /// carrying the zone and false, and with separate image indexes for the normal and the
        /// selected state.
        /// </summary>
        private TreeNode ErzeugeNodeMitTag(String KeyString, String TextString, Int32 Zone, Int32 IndexImage, Int32 IndexImageSel)
        {
            return new TreeNode
            {
                Name = KeyString,
                Tag = new TagClass(Zone, false),
                Text = TextString,
                ImageIndex = IndexImage,
                SelectedImageIndex = IndexImageSel
            };
        }
    }
}
