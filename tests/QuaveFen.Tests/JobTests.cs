extern alias Sim;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Serialization;
using Xunit;

namespace QuaveFen.Tests
{
    /// <summary>
    /// One test per job of the program (start and closing: StartTests), each driven as the user
    /// does it: the handlers called as a click calls them, the worker queue doing the transfers,
    /// the controller stand-in behind 127.0.0.1 (the interface choice: behind a pseudo-terminal).
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Matches a substring against every collected message, so a fragment such as "300.1.2" is
        /// enough; with no messages collected it returns false.
        /// </summary>
        static bool MeldungEnthaelt(string Text) { return Gui.Meldungen.Any(m => m.Contains(Text)); }

        // types a value into the edit field and leaves it (Validating), as the user does
        static void Tippe(Form1 f, string Text)
        {
            // The field is looked up by name from the form each time, so the same helper serves
            // every node whose value is edited.
            TextBox t = Programm.Feld<TextBox>(f, "textBoxEinst");
            t.Text = Text;
            // Setting Text does not raise Validating, which WinForms raises only when focus leaves
            // the box, so the handler is called directly with a fresh CancelEventArgs to run the
            // check the value would get on leaving.
            Programm.Rufe(f, "textBoxEinst_Validating", t, new CancelEventArgs());
        }

        /// <summary>
        /// Compares the button's text with the localized StrReglerOnline text through Regel.Text
        /// rather than a literal, so the check holds in either language.
        /// </summary>
        static bool Online(Form1 f) { return Programm.Feld<Button>(f, "buttonFarbe").Text == Regel.Text(f, "StrReglerOnline"); }

        static string TempDatei(string Endung)
        {
            // The "N" format gives 32 hex digits without hyphens, so repeated or parallel runs
            // never share a path; the file itself is not created here, which is left to the caller
            // or the program.
            return Path.Combine(Path.GetTempPath(), "quavefen-" + Guid.NewGuid().ToString("N") + Endung);
        }

        // the program started offline: TCP to 127.0.0.1 with no stand-in behind it
        static void MitProgrammOffline(Action<Form1> Schritte, Action<SaveParameter> Aendern = null)
        {
            // The settings are written before the start so the program reads them there;
            // AutoLoadAtStart is cleared first and Aendern runs after it, so a caller can turn it
            // back on (Optionen does) or set any other field such as PortName.
            Programm.Einstellungen(p => { p.AutoLoadAtStart = false; Aendern?.Invoke(p); });
            try
            {
                // Steps and close run in one Gui.Run call; the close sits in a finally so a failed
                // assertion still closes the form before the next test starts its own.
                Gui.Run(() =>
                {
                    Form1 f = Programm.Starte();
                    try { Schritte(f); }
                    finally { Programm.Schliesse(f); }
                });
            }
            finally
            {
                // Clears what Gui.Dialog registered and resets the reply to OK even after a
                // failure, so no queued dialog action or Yes answer carries over into another
                // test.
                Gui.DialogeLoeschen();
                Gui.Antwort = DialogResult.OK;
            }
        }

        static int AnzahlPdf()
        {
            // PDFs can land in either the user's PDF folder or the cups-pdf spool for anonymous
            // jobs, so both are counted.
            string[] Ordner = { Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF"), "/var/spool/cups-pdf/ANONYMOUS" };
            // Folders that do not exist are skipped by the Where filter; the callers only compare
            // a count taken before with one taken after, so files already present do not matter.
            return Ordner.Where(Directory.Exists).Sum(o => Directory.GetFiles(o, "*.pdf").Length);
        }

        // The interface dialog refuses a malformed IP address, chooses RS485 on COM1, saves
        // the choice and the program connects anew over the serial line. A saved port that is not
        // listed gives the first one, and RS485 is saved whatever the IP box holds.
        [Fact]
        public void SchnittstelleWaehlen()
        {
            // A fresh folder per run holds the two pseudo-terminal links, so a run never meets
            // links left from an earlier one.
            string Ordner = Path.Combine(Path.GetTempPath(), "quavefen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ordner);
            // Kept because the working directory is changed below and must be restored in the
            // finally for the other tests.
            string AlterOrdner = Environment.CurrentDirectory;
            // socat joins two raw, non-echoing pseudo-terminals and links them as COM1 and SIM in
            // the folder; UseShellExecute must be false for standard error to be redirected.
            Process Socat = Process.Start(new ProcessStartInfo("socat", "-d -d pty,raw,echo=0,link=" + Ordner + "/COM1 pty,raw,echo=0,link=" + Ordner + "/SIM") { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                // socat creates the links some time after it starts, so both are polled for up to
                // 10000 ms before anything opens them.
                Assert.True(SpinWait.SpinUntil(() => File.Exists(Ordner + "/SIM") && File.Exists(Ordner + "/COM1"), 10000));
                // Two streams on the SIM end, one read and one write, with a buffer size of 1 so
                // bytes pass without being held in a buffer; FileShare.ReadWrite lets the second
                // open succeed while the first is open.
                using (FileStream Ein = new FileStream(Ordner + "/SIM", FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
                using (FileStream Aus = new FileStream(Ordner + "/SIM", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
                {
                    // The simulator answers on the SIM end; whatever the program sends on COM1
                    // arrives there through socat.
                    new Sim::Simulator.ReglerSimulator(true).StarteRtu(Ein, Aus);
                    // the program opens the port name (COM1) in its working directory
                    Environment.CurrentDirectory = Ordner;
                    // First dialog run, for the first click below: serial chosen with an empty IP
                    // box and the port box left alone, so the saved PortName shows what the
                    // unlisted KEINPORT falls back to.
                    Gui.Dialog("COMSetup", d =>
                    {
                        Programm.Element<TextBox>(d, "textBoxIP").Text = "";
                        Programm.Element<RadioButton>(d, "radioButtonSIO").Checked = true;
                        Programm.Rufe(d, "okButton_Click_1", d, EventArgs.Empty);
                        d.Close();
                    });
                    // Second dialog run: OK with the malformed 300.1.2 must be refused with a
                    // message naming it; the same dialog is then corrected to COM1 at 19200 baud
                    // and confirmed.
                    Gui.Dialog("COMSetup", d =>
                    {
                        Programm.Element<RadioButton>(d, "radioButtonTCP").Checked = true;
                        Programm.Element<TextBox>(d, "textBoxIP").Text = "300.1.2";
                        Programm.Rufe(d, "okButton_Click_1", d, EventArgs.Empty);
                        Programm.Element<TextBox>(d, "textBoxIP").Text = "127.0.0.1";
                        Programm.Element<RadioButton>(d, "radioButtonSIO").Checked = true;
                        Programm.Element<ComboBox>(d, "comboBoxCOMx").SelectedItem = "COM1";
                        Programm.Element<RadioButton>(d, "radioButtonBd19200").Checked = true;
                        Programm.Rufe(d, "okButton_Click_1", d, EventArgs.Empty);
                    });
                    // Cleared so the assertions below see only the messages raised by the two
                    // dialog runs.
                    Gui.MeldungenLoeschen();
                    MitProgrammOffline(f =>
                    {
                        // Opens the interface dialog, where the first registered action runs.
                        Programm.Klick(f, "ToolStripButtonSchnittstelleKonfig_Click");
                        // Read back after the first dialog run, before the second click.
                        SaveParameter p = Programm.GespeicherteEinstellungen();
                        Assert.False(p.TCPAusgewaehlt, string.Join(" / ", Gui.Meldungen));
                        // The first run never set the port box, so COM1 here comes from the
                        // fallback for the saved KEINPORT to the first listed port, which is COM1
                        // in this folder.
                        Assert.Equal("COM1", p.PortName);
                        Programm.Klick(f, "ToolStripButtonSchnittstelleKonfig_Click");
                        // The refusal of 300.1.2 must have produced a message naming that address.
                        Assert.True(MeldungEnthaelt("300.1.2"), string.Join(" / ", Gui.Meldungen));
                        p = Programm.GespeicherteEinstellungen();
                        Assert.False(p.TCPAusgewaehlt);
                        Assert.Equal("COM1", p.PortName);
                        // Comes from the radioButtonBd19200 choice in the second dialog run.
                        Assert.Equal(19200, p.BaudRate);
                        // The title ends in " RS" for the serial line, against " TCP" in
                        // ReglerLesen.
                        Assert.EndsWith(" RS", f.Text);
                        // the controller on the serial line is found and its configuration read
                        Assert.True(Gui.Warte(() => Online(f) && Programm.Feld<TextBox>(f, "textBoxHaupt").Text == "R2245", 30000), string.Join(" / ", Gui.Meldungen));
                    }, p => p.PortName = "KEINPORT");
                }
            }
            finally
            {
                // Restored before the folder is deleted, since the process's working directory is
                // the folder being removed.
                Environment.CurrentDirectory = AlterOrdner;
                // socat is stopped and waited for before the folder goes, so its links are no
                // longer in use when the directory is deleted.
                Socat.Kill();
                Socat.WaitForExit();
                Directory.Delete(Ordner, true);
            }
        }

        // Online at start with the controller noticed and its configuration read (not its
        // parameters, the option is off), offline when it goes, online again when it is back.
        [Fact]
        public void OnlineUeberwachung()
        {
            // The simulator is running before the program starts, so the program notices it on its
            // own without a read being asked for.
            Regler r = new Regler(true);
            try
            {
                MitProgrammOffline(f =>
                {
                    // Online and the header field reading R2245 together show the controller was
                    // found and its configuration read.
                    Assert.True(Gui.Warte(() => Online(f) && Programm.Feld<TextBox>(f, "textBoxHaupt").Text == "R2245"));
                    Assert.True(Programm.WarteBisFrei(f));
                    // AutoLoadAtStart is false from MitProgrammOffline, so no parameters were
                    // read: not synchronous and no rows in the grid.
                    Assert.False(Programm.Synchron(f));
                    Assert.Equal(0, f.dataGridViewRegler.Rows.Count);
                    // Taking the simulator away must make the program switch its button to the
                    // offline text.
                    r.Dispose();
                    Assert.True(Gui.Warte(() => Programm.Feld<Button>(f, "buttonFarbe").Text == Regel.Text(f, "StrReglerOffline")));
                    // A new simulator at the same address; r is reassigned, so the finally
                    // disposes whichever instance is current.
                    r = new Regler(true);
                    Assert.True(Gui.Warte(() => Online(f)));
                });
            }
            finally
            {
                r.Dispose();
            }
        }

        // Reading the controller builds the tree of levels and zones, the header and the
        // sync state.
        [Fact]
        public void ReglerLesen()
        {
            // Programm.MitProgramm starts the program against r; the assertions run inside it
            // while the form is open.
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    TreeNode Wurzel = f.treeView1.Nodes[0];
                    Assert.Equal("R2245", Wurzel.Text);
                    // Node Name keys, not shown texts, so the check holds in either language: one
                    // general node, six zones and the program controller.
                    Assert.Equal(new[] { "KeyAllgemein", "KeyZone", "KeyZone", "KeyZone", "KeyZone", "KeyZone", "KeyZone", "KeyProgrammregler" },
                                 Wurzel.Nodes.Cast<TreeNode>().Select(n => n.Name));
                    // Index 0 is the general node, so indexes 1 to 6 are zones 1 to 6 and index 6
                    // is the last zone.
                    Assert.Equal("Zone 6", Wurzel.Nodes[6].Text);
                    Assert.Equal(new[] { "KeySchnittstelle", "KeyUhr", "KeyAlarm_1", "KeyAlarm_2", "KeyStromAlarm", "KeyMonitoring1", "KeyMonitoring2" },
                                 Wurzel.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Name));
                    // Nodes[2] is zone 2 with its four sub-nodes; Nodes[7] is the program
                    // controller node with eight.
                    Assert.Equal(4, Wurzel.Nodes[2].Nodes.Count);
                    Assert.Equal(8, Wurzel.Nodes[7].Nodes.Count);
                    // " TCP" against " RS" on the serial line in SchnittstelleWaehlen.
                    Assert.EndsWith(" TCP", f.Text);
                    Assert.Equal("R2245", Programm.Feld<TextBox>(f, "textBoxHaupt").Text);
                    // A full read leaves the program's data synchronous with the controller.
                    Assert.True(Programm.Synchron(f));
                });
        }

        // A node lists its parameters with formatted values.
        [Fact]
        public void ParameterAnzeigen()
        {
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    // WaehleKnoten takes a path of node keys or texts from the root; Zeilen maps
                    // each row's label to its shown value.
                    Programm.WaehleKnoten(f, "KeyAllgemein");
                    Assert.Equal("Regeln", Programm.Zeilen(f)["Betriebsart"]);
                    Assert.Equal("500", Programm.Zeilen(f)["Sollwertgrenze oben"]);
                    Programm.WaehleKnoten(f, "KeyAllgemein", "KeyAlarm_1");
                    Assert.Equal("123456", Programm.Zeilen(f)["Grenzwert 1 Zonen"]);
                    Programm.WaehleKnoten(f, "Zone 2");
                    Assert.Equal("210", Programm.Zeilen(f)["Sollwert"]);
                    Programm.WaehleKnoten(f, "Zone 2", "KeySoftstart");
                    Assert.Equal("Aus", Programm.Zeilen(f)["Softstart Rampe"]);
                    Programm.WaehleKnoten(f, "Zone 2", "KeyRegelparameter");
                    // The expected text is formatted under the running culture with one decimal,
                    // so 5.0 gives "5.0" or "5,0" exactly as the program formats it.
                    Assert.Equal(string.Format("{0:N1}", 5.0), Programm.Zeilen(f)["Proportionalband"]);
                });
        }

        // A typed value is written with read-back, and what depends on it is reloaded.
        [Fact]
        public void ParameterAendern()
        {
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    Programm.WaehleKnoten(f, "KeyAllgemein");
                    // The row is chosen before typing, so the edit field belongs to that
                    // parameter.
                    Programm.WaehleZeile(f, "Sollwertgrenze oben");
                    Tippe(f, "150");
                    Programm.Klick(f, "buttonEnter_Click");
                    // The new row value and an idle program are one polled condition, so the
                    // write, its read-back and the reload have ended before the zone is looked at.
                    Assert.True(Gui.Warte(() => Programm.Zeilen(f)["Sollwertgrenze oben"] == "150" && Programm.WarteBisFrei(f, 0)), string.Join(" / ", Gui.Meldungen));
                    // The simulator must hold 150 at 0x0102, showing the value really reached the
                    // controller.
                    Assert.Equal(150, r.Wert(0x0102));
                    // the controller limited the setpoints: reloaded with the dependent parameters
                    Programm.WaehleKnoten(f, "Zone 1");
                    // The 150 shown for zone 1 is not typed anywhere; it can only come from the
                    // dependent parameters read again after the write.
                    Assert.Equal("150", Programm.Zeilen(f)["Sollwert"]);
                });
        }

        // With the option on, the shown parameters are read again periodically.
        [Fact]
        public void ZyklischAktualisieren()
        {
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    // The node is shown first, because only the shown parameters are read again.
                    Programm.WaehleKnoten(f, "Zone 1", "KeySoftstart");
                    // Changed in the simulator behind the program's back, so only the periodic
                    // read can bring 7 into the row.
                    r.Setze(0x1110, 7);
                    Assert.True(Gui.Warte(() => Programm.Zeilen(f)["Softstart Haltezeit"] == "7"));
                }, p => { p.AktualisierungParameterErlaubt = true; p.AktualisierungParameterZeit = 1; });
        }

        // The parameters of zone 1 are copied to zone 2 (the stand-in's zones 1-3 form
        // one group, 4-6 another); a read-only zone parameter is left as it is.
        [Fact]
        public void ZoneKopieren()
        {
            using (Regler r = new Regler())
            {
                // Marked read-only in the simulator's list before the program starts, so the
                // program reads that status with the parameters; |= keeps the other status bits.
                r.Simulator.ParameterListe.Find(p => p.Name == "Softstart Haltezeit").Status |= LibraryQuaveFen.ST_REGLER.ST_READ_ONLY;
                Programm.MitProgramm(r, f =>
                {
                    Programm.WaehleKnoten(f, "Zone 1");
                    // Registered before buttonCopy_Click opens the CopyDialog; item 1 of the zone
                    // list is checked, and the rest of the test treats it as zone 2.
                    Gui.Dialog("CopyDialog", d =>
                    {
                        Programm.Element<CheckedListBox>(d, "checkedListBoxZonen").SetItemChecked(1, true);
                        Programm.Rufe(d, "buttonCopyNow_Click", d, EventArgs.Empty);
                    });
                    // Cleared so the empty check below covers the copy alone.
                    Gui.MeldungenLoeschen();
                    Programm.Klick(f, "buttonCopy_Click");
                    // Waits for the copied value at 0x2101 and an idle program together, so the
                    // whole copy has ended.
                    Assert.True(Gui.Warte(() => r.Wert(0x2101) == 200 && Programm.WarteBisFrei(f, 0)), string.Join(" / ", Gui.Meldungen));
                    // Skipping the read-only parameter must not raise any message.
                    Assert.Empty(Gui.Meldungen);
                    // The value at 0x2102 must still be 220 after the copy.
                    Assert.Equal(220, r.Wert(0x2102));
                    Programm.WaehleKnoten(f, "Zone 2");
                    // Zone 2 shows zone 1's 200, read back after the copy.
                    Assert.Equal("200", Programm.Zeilen(f)["Sollwert"]);
                });
            }
        }

        // After the checks and the confirmation, all parameters go to the controller.
        [Fact]
        public void AlleParameterSchreiben()
        {
            using (Regler r = new Regler(true))
                Programm.MitProgramm(r, f =>
                {
                    // Makes the controller differ from the program's data, so the write has
                    // something to restore.
                    r.Setze(0x2100, 300);
                    Gui.MeldungenLoeschen();
                    // Answers Yes to the confirmation asked before writing all parameters.
                    Gui.Antwort = DialogResult.Yes;
                    Programm.Klick(f, "toolStripButtonReglerSchreiben_Click");
                    // Waits for the localized completion message rather than a fixed time.
                    Assert.True(Gui.Warte(() => MeldungEnthaelt(Regel.Text(f, "StrAlleParameterGeschrieben"))), string.Join(" / ", Gui.Meldungen));
                    // The program's data still held 200, so the write set it back over the
                    // simulator's 300.
                    Assert.Equal(200, r.Wert(0x2100));
                    Assert.True(Programm.Synchron(f));
                });
        }

        // The configuration is saved to an XML file.
        [Fact]
        public void KonfigurationSpeichern()
        {
            string Datei = TempDatei(".xml");
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    // Presets the save dialog's file name, so the handler saves there without a
                    // user choosing a file.
                    Programm.DateiDialog(Programm.Feld<SaveFileDialog>(f, "saveFileDialog1"), Datei);
                    Programm.Klick(f, "ToolStripButtonSpeichern_Click");
                });
            // The file is read back with a plain XmlSerializer for cRegler, so the saved format
            // must be exactly that serializer's.
            cRegler Gelesen;
            using (Stream s = File.OpenRead(Datei))
                Gelesen = (cRegler)new XmlSerializer(typeof(cRegler)).Deserialize(s);
            Assert.Equal(2245, Gelesen.ReglerTyp);
            Assert.Equal(6, Gelesen.Zonenzahl);
            // ParamSatzDaten[1] holds the second zone's setpoint, 210 as shown in
            // ParameterAnzeigen.
            Assert.Equal(210, Gelesen.ParameterSatz.First(p => p.Name == "Sollwert").ParamSatzDaten[1].Wert);
            File.Delete(Datei);
        }

        // A configuration file is opened: name, tree and values shown, not synchronous.
        // A file that is not a configuration is refused, and with nothing read the tree stays empty.
        [Fact]
        public void KonfigurationOeffnen()
        {
            string Datei = TempDatei(".xml");
            string KeineKonfiguration = TempDatei(".xml");
            // Not XML at all, so reading it as a configuration must fail.
            File.WriteAllText(KeineKonfiguration, "keine Konfiguration");
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    // The configuration read from the controller is altered, name and zone 1's
                    // hold time, before it is saved, so the values the open shows can only come
                    // from the file.
                    f.Regler.NameRegler = "Ofen 7";
                    f.Regler.ParameterSatz.First(p => p.Name == "Softstart Haltezeit").ParamSatzDaten[0].Wert = 9;
                    using (Stream s = File.Create(Datei))
                        new XmlSerializer(typeof(cRegler)).Serialize(s, f.Regler);
                });
            // Offline, so the tree can only be filled from the file.
            MitProgrammOffline(f =>
            {
                Gui.MeldungenLoeschen();
                Programm.DateiDialog(Programm.Feld<OpenFileDialog>(f, "openFileDialog1"), KeineKonfiguration);
                Programm.Klick(f, "ToolStripButtonOeffnen_Click");
                // A literal English message; the Sprache test's finally puts the language back to
                // English for the tests that follow.
                Assert.True(MeldungEnthaelt("Could not read file from disk"), string.Join(" / ", Gui.Meldungen));
                // A refused file must leave the tree empty, with nothing half loaded.
                Assert.Empty(f.treeView1.Nodes);
            });
            // A fresh start, so the refused file leaves nothing behind for this run.
            MitProgrammOffline(f =>
            {
                Programm.DateiDialog(Programm.Feld<OpenFileDialog>(f, "openFileDialog1"), Datei);
                Programm.Klick(f, "ToolStripButtonOeffnen_Click");
                Assert.Equal("Ofen 7", f.textBoxNameRegler.Text);
                Assert.Equal("R2245", f.treeView1.Nodes[0].Text);
                Assert.Equal(8, f.treeView1.Nodes[0].Nodes.Count);
                // Data opened from a file is marked asynchronous against the controller.
                Assert.Equal(Regel.Text(f, "StrAsynchron"), Programm.Feld<Button>(f, "buttonSynchron").Text);
                Programm.WaehleKnoten(f, "Zone 1", "KeySoftstart");
                // Index 0 was set to 9 above and shows under Zone 1.
                Assert.Equal("9", Programm.Zeilen(f)["Softstart Haltezeit"]);
            });
            File.Delete(Datei);
            File.Delete(KeineKonfiguration);
        }

        // The configuration is printed (to the cups-pdf printer).
        [Fact]
        public void Drucken()
        {
            // Counted before printing, so only new files are measured.
            int Vorher = AnzahlPdf();
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    // Prepares the print dialog so the handler prints to the default printer
                    // without a user choosing one.
                    Programm.DruckDialog(Programm.Feld<PrintDialog>(f, "printDialog1"));
                    Programm.Klick(f, "toolStripButtonPrint_Click");
                });
            // cups-pdf writes the file some time after the job; polled for up to 60000 ms, outside
            // the program's run.
            Assert.True(SpinWait.SpinUntil(() => AnzahlPdf() > Vorher, 60000));
        }

        // The process view: tiles with the zones' values, setpoint entry, zone off,
        // self-tuning, setpoint 2, alarm reset, and back to the configuration.
        [Fact]
        public void Prozessansicht()
        {
            using (Regler r = new Regler(true))
                Programm.MitProgramm(r, f =>
                {
                    // The process view replaces the panel's content with one tile per zone.
                    Programm.Klick(f, "ProzessvisualisierungToolStripMenuItem_Click");
                    Panel Mitte = Programm.Feld<Panel>(f, "panelMitte");
                    // Cast throws if any control in the panel is not an EinFenster, so this also
                    // checks that the configuration view has left the panel.
                    EinFenster[] Zone = Mitte.Controls.Cast<EinFenster>().ToArray();
                    Assert.Equal(6, Zone.Length);
                    // Zone[1] is zone 2, so its setpoint and process value 210 both come from the
                    // simulator's zone 2.
                    Assert.True(Gui.Warte(() => Zone[1].textBoxSollwert.Text == "210" && Zone[1].textBoxProcess.Text == "210"
                                                && Zone[1].listBoxAlarme.Items.Contains("Status OK")));

                    // Enter as a key press arrives: through the form's key handling first, then KeyUp
                    Zone[0].textBoxSollwert.Text = "230";
                    // A key-down message for Return goes through PreProcessMessage first, as a
                    // real key press passes through the form's key handling before KeyUp.
                    Message Taste = Message.Create(Zone[0].textBoxSollwert.Handle, 0x0100, (IntPtr)Keys.Return, IntPtr.Zero);
                    Zone[0].textBoxSollwert.PreProcessMessage(ref Taste);
                    Programm.Rufe(f, "textBoxSollwert_KeyUp", Zone[0].textBoxSollwert, new KeyEventArgs(Keys.Return));
                    // Zone[0]'s 230 must reach the simulator at 0x2100.
                    Assert.True(Gui.Warte(() => r.Wert(0x2100) == 230));

                    // The tile's own button is passed as sender, as a click on that tile would
                    // pass it, to the shared handler on the form.
                    Programm.Rufe(f, "buttonEinAus_Click", Zone[1].buttonEinAus, EventArgs.Empty);
                    Assert.True(Gui.Warte(() => Zone[1].textBoxSollwert.Text == "OFF" && Zone[1].listBoxAlarme.Items.Contains("Off")));
                    // Switching zone 2 off must set 0 at 0x8F01 in the simulator.
                    Assert.Equal(0, r.Wert(0x8F01));

                    // Starts self-tuning on zone 3's tile; its list must show the localized
                    // StrOptimierung text.
                    Programm.Rufe(f, "buttonOpt_Click", Zone[2].buttonOpt, EventArgs.Empty);
                    Assert.True(Gui.Warte(() => Zone[2].listBoxAlarme.Items.Contains(Regel.Text(f, "StrOptimierung"))));

                    // a current alarm that stays until it is reset
                    r.Setze(0x1313, 0);
                    // The alarm is raised in the simulator, then cleared at 385 while the tile
                    // stays red until the reset button is pressed.
                    r.Setze(0x0130, 1);
                    Assert.True(Gui.Warte(() => Zone[3].listBoxAlarme.BackColor == Color.Red));
                    r.Setze(0x0130, 0);
                    Programm.Rufe(f, "buttonAlarmeLoeschen_Click", Zone[3].buttonAlarmeZuruecksetzen, EventArgs.Empty);
                    // Only the reset clears the red background; clearing the alarm in the
                    // simulator alone does not.
                    Assert.True(Gui.Warte(() => Zone[3].listBoxAlarme.BackColor != Color.Red));

                    // A form-level button that switches to setpoint 2; the check is made on zone
                    // 4's list.
                    Programm.Klick(f, "buttonSollwert2_Click");
                    Assert.True(Gui.Warte(() => Zone[3].listBoxAlarme.Items.Contains(Regel.Text(f, "StrSollwert2"))));
                    // The switch must set 1 at 0xCF15 in the simulator.
                    Assert.Equal(1, r.Wert(0xCF15));

                    Programm.Klick(f, "toolStripButtonKonfiguration_Click");
                    // Back in the configuration the panel holds only splitContainerMitte again.
                    Assert.True(Mitte.Controls.Contains(f.splitContainerMitte));
                    Assert.Equal(1, Mitte.Controls.Count);
                    // buttonEnter must be the form's AcceptButton again, so Return in the
                    // configuration triggers it.
                    Assert.Same(Programm.Feld<Button>(f, "buttonEnter"), f.AcceptButton);
                });
        }

        // A tile opens its zone's configuration: the tree of that zone alone.
        [Fact]
        public void ZonenKonfiguration()
        {
            using (Regler r = new Regler(true))
                Programm.MitProgramm(r, f =>
                {
                    Programm.Klick(f, "ProzessvisualisierungToolStripMenuItem_Click");
                    // Controls[1] is the second tile, zone 2.
                    EinFenster Zone2 = (EinFenster)Programm.Feld<Panel>(f, "panelMitte").Controls[1];
                    string Wurzel = null, Wert = null;
                    Form Fenster = null;
                    // The zone form is open while this action runs, so its state is copied into
                    // locals and asserted only after the click returns; the form is always closed,
                    // even when the wait fails and the locals stay null.
                    Gui.Dialog("FormZone", d =>
                    {
                        // Waits until the tree has been rebuilt for zone 2 alone and the program
                        // is idle before reading from it.
                        if (Gui.Warte(() => f.treeView1.Nodes.Count > 0 && f.treeView1.Nodes[0].Text == "Zone 2" && Programm.WarteBisFrei(f, 0)))
                        {
                            Wurzel = f.treeView1.Nodes[0].Text;
                            // FindForm returns FormZone, showing splitContainerMitte sits inside
                            // the zone's own form.
                            Fenster = f.splitContainerMitte.FindForm();
                            Programm.WaehleKnoten(f, "KeySoftstart");
                            Wert = Programm.Zeilen(f)["Softstart Haltezeit"];
                        }
                        d.Close();
                    });
                    Programm.Rufe(f, "buttonKonfiguration_Click", Zone2.buttonKonfiguration, EventArgs.Empty);
                    Assert.Equal("Zone 2", Wurzel);
                    Assert.Equal("FormZone", Fenster.GetType().Name);
                    Assert.Equal("5", Wert);
                    // Closing the zone form restores the full tree with the controller at its
                    // root.
                    Assert.Equal("R2245", f.treeView1.Nodes[0].Text);
                });
        }

        // Recording: switched on, plotted in the recording window (lines chosen, zoom
        // reset), saved as XML, shown as text, printed; switched off.
        [Fact]
        public void Aufzeichnung()
        {
            string Datei = TempDatei(".xml");
            using (Regler r = new Regler(true))
                Programm.MitProgramm(r, f =>
                {
                    // Recording is switched on before the recording window opens.
                    Programm.Klick(f, "toolStripButtonGraph_Click");
                    Programm.Klick(f, "toolStripMenuItemRecording_Click");
                    // Single fails unless exactly one recording window is open.
                    Recording Fenster = Application.OpenForms.OfType<Recording>().Single();
                    try
                    {
                        Chart Diagramm = Programm.Feld<Chart>(Fenster, "chart1");
                        Assert.True(Gui.Warte(() => Diagramm.Series["Istwert 1"].Points.Count >= 2));
                        // The first recorded value of zone 1 must be 200.0, read from the data
                        // point's YWert through Programm.Feld.
                        Assert.Equal(200.0, Programm.Feld<double>(Diagramm.Series["Istwert 1"].Points[0], "YWert"));
                        // Only the first line is shown at first; the second is enabled through the
                        // selection dialog.
                        Assert.False(Diagramm.Series["Istwert 2"].Enabled);

                        Gui.Dialog("AuswahlChartElemente", d =>
                        {
                            // Item 1 of the list is Istwert 2, the line enabled below.
                            Programm.Element<CheckedListBox>(d, "checkedListBoxIstwerte").SetItemChecked(1, true);
                            d.Close();
                        });
                        Programm.Rufe(Fenster, "buttonLinienWaehlen_Click", Fenster, EventArgs.Empty);
                        Assert.True(Diagramm.Series["Istwert 2"].Enabled);
                        Assert.True(Gui.Warte(() => Diagramm.Series["Istwert 2"].Points.Count >= 2));

                        AxisScaleView Ansicht = Diagramm.ChartAreas[0].AxisX.ScaleView;
                        // Zooms the x axis to 0 to 1 through Programm.Rufe, so
                        // buttonZoomZurueck_Click has a zoom to reset.
                        Programm.Rufe(Ansicht, "Zoom", 0.0, 1.0);
                        Programm.Rufe(Fenster, "buttonZoomZurueck_Click", Fenster, EventArgs.Empty);
                        Assert.False(Programm.Feld<bool>(Ansicht, "IsZoomed"));

                        Programm.DateiDialog(Programm.Feld<SaveFileDialog>(Fenster, "saveFileDialogAufzeichnung"), Datei);
                        Programm.Rufe(Fenster, "buttonSave_Click", Fenster, EventArgs.Empty);
                        // The saved file is read back as a plain XmlSerializer list of cWerteSatz.
                        List<cWerteSatz> Verlauf;
                        using (Stream s = File.OpenRead(Datei))
                            Verlauf = (List<cWerteSatz>)new XmlSerializer(typeof(List<cWerteSatz>)).Deserialize(s);
                        Assert.True(Verlauf.Count >= 2);
                        // Each saved set holds one value per zone, six here; zone 2's Istwert must
                        // be 2100 in the file.
                        Assert.Equal(6, Verlauf[0].ParamWerte.Count);
                        Assert.Equal(2100, Verlauf[0].ParamWerte[1].Istwert);

                        string Text = null;
                        // The text window is read while it is open and then closed, so
                        // buttonTextansicht_Click returns.
                        Gui.Dialog("TextStream", d =>
                        {
                            Text = Programm.Element<TextBox>(d, "textBoxWerte").Text;
                            d.Close();
                        });
                        Programm.Rufe(Fenster, "buttonTextansicht_Click", Fenster, EventArgs.Empty);
                        Assert.Contains("Istwert 2", Text);
                        // Formatted under the running culture with one decimal, so 210.0 matches
                        // the program's own format.
                        Assert.Contains(string.Format("{0:F1}", 210.0), Text);

                        // Counted before printing the chart, so only the new file is measured.
                        int Pdf = AnzahlPdf();
                        Programm.DruckDialog(Programm.Feld<PrintDialog>(Fenster, "printDialog1"));
                        Programm.Rufe(Fenster, "buttonPrint_Click", Fenster, EventArgs.Empty);
                        Assert.True(Gui.Warte(() => AnzahlPdf() > Pdf, 60000));

                        // Recording switched off; the count must not grow while the program idles.
                        Programm.Klick(f, "toolStripButtonGraph_Click");
                        Assert.True(Programm.WarteBisFrei(f));
                        int Anzahl = f.Regler.ZonenWerte.Count;
                        // The condition never holds, so this serves as a pause of 2500 before the
                        // count is compared again.
                        Gui.Warte(() => false, 2500);
                        Assert.Equal(Anzahl, f.Regler.ZonenWerte.Count);
                    }
                    finally
                    {
                        // Closed in a finally, so a failed assertion still closes the recording
                        // window.
                        Fenster.Close();
                    }
                });
            File.Delete(Datei);
        }

        // A zone-names file names the tree's nodes and the configuration, and is
        // remembered for the next start.
        [Fact]
        public void Zonennamen()
        {
            string Datei = TempDatei(".xml");
            // The names file is built with the same XmlSerializer format the program reads.
            cZonenTexte Namen = new cZonenTexte();
            Namen.KonfigNameText = "Linie 3";
            // Three names for the first three tree nodes; the general node counts as the first.
            Namen.NamenText.AddRange(new[] { "Anlage", "Duese", "Verteiler" });
            using (Stream s = File.Create(Datei))
                new XmlSerializer(typeof(cZonenTexte)).Serialize(s, Namen);
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    Programm.DateiDialog(Programm.Feld<OpenFileDialog>(f, "openFileDialog1"), Datei);
                    Programm.Klick(f, "namesToolStripMenuItem_Click");
                    Assert.Equal("Linie 3", f.textBoxNameRegler.Text);
                    // The fourth node keeps its default "Zone 3", so names apply in order only as
                    // far as the list reaches.
                    Assert.Equal(new[] { "Anlage", "Duese", "Verteiler", "Zone 3" }, f.treeView1.Nodes[0].Nodes.Cast<TreeNode>().Take(4).Select(n => n.Text));
                });
            // Read after the program has closed, so the path was saved for the next start.
            Assert.Equal(Datei, Programm.GespeicherteEinstellungen().TextSavePathFile);
            File.Delete(Datei);
        }

        // The options dialog sets the periodic refresh and the read at start; saved.
        [Fact]
        public void Optionen()
        {
            MitProgrammOffline(f =>
            {
                // The dialog turns on the periodic refresh with a period of 5 and clears the read
                // at start, then confirms.
                Gui.Dialog("OptionenDialog", d =>
                {
                    Programm.Element<CheckBox>(d, "checkBoxAktualisierung").Checked = true;
                    Programm.Element<NumericUpDown>(d, "numericUpDownAktualisierungZeit").Value = 5;
                    Programm.Element<CheckBox>(d, "checkBoxAutoLoad").Checked = false;
                    Programm.Rufe(d, "buttonOK_Click", d, EventArgs.Empty);
                });
                Programm.Klick(f, "optionsToolStripMenuItem_Click");
            }, p => p.AutoLoadAtStart = true);
            // Read after the close, so these values are what the next start will see.
            SaveParameter Gespeichert = Programm.GespeicherteEinstellungen();
            Assert.True(Gespeichert.AktualisierungParameterErlaubt);
            Assert.Equal(5, Gespeichert.AktualisierungParameterZeit);
            Assert.False(Gespeichert.AutoLoadAtStart);
        }

        // German chosen, the next start is German; English chosen back.
        [Fact]
        public void Sprache()
        {
            try
            {
                // The language takes effect only at the next start, so each check uses a new
                // MitProgrammOffline run.
                MitProgrammOffline(f => Programm.Klick(f, "germanToolStripMenuItem_Click"));
                MitProgrammOffline(f =>
                {
                    Assert.Equal("Schnittstelle", Programm.Feld<ToolStripButton>(f, "toolStripButtonSchnittstelleKonfig").Text);
                    // The check marks are set when the menu opens, so this handler is called
                    // before the mark is read.
                    Programm.Rufe(f, "languageToolStripMenuItem_DropDownOpening", f, EventArgs.Empty);
                    Assert.True(Programm.Feld<ToolStripMenuItem>(f, "germanToolStripMenuItem").Checked);
                    Programm.Klick(f, "englishToolStripMenuItem_Click");
                });
                // The start after choosing English must show English texts again.
                MitProgrammOffline(f => Assert.Equal("Interface", Programm.Feld<ToolStripButton>(f, "toolStripButtonSchnittstelleKonfig").Text));
            }
            finally
            {
                // whatever happened, the next tests start in English
                MitProgrammOffline(f => Programm.Klick(f, "englishToolStripMenuItem_Click"));
            }
        }

        // The controller's data in a message.
        [Fact]
        public void ReglerInfo()
        {
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    Gui.MeldungenLoeschen();
                    Programm.Klick(f, "reglerInfoToolStripMenuItem_Click");
                    // Single fails unless exactly one message was shown.
                    string Info = Gui.Meldungen.Single();
                    // Each part must appear somewhere in the one message.
                    foreach (string Teil in new[] { "R2245", "22 45 06 19 03 27", "2245 6 Zonen", "21/10", "22450123", "RS485 TCP" })
                        Assert.Contains(Teil, Info);
                });
        }

        // The release code locks the input (a wrong code changes nothing); locked input
        // refuses an edit.
        [Fact]
        public void Freigabe()
        {
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    Gui.MeldungenLoeschen();
                    // Preset as the answer to the prompt the next click asks for; a wrong code
                    // leaves the input free.
                    Programm.Eingabe("falsch");
                    Programm.Klick(f, "freigabeToolStripMenuItem_Click");
                    // The wrong-code text and StrIstFrei are joined with a blank line into one
                    // message.
                    Assert.Contains(Regel.Text(f, "StrFalscherFreischaltcode") + "\n\n" + Regel.Text(f, "StrIstFrei"), Gui.Meldungen);
                    // This code locks the input, reported with StrNichtFrei.
                    Programm.Eingabe("12.1");
                    Programm.Klick(f, "freigabeToolStripMenuItem_Click");
                    Assert.Contains(Regel.Text(f, "StrNichtFrei"), Gui.Meldungen);

                    Programm.WaehleKnoten(f, "KeyAllgemein");
                    Programm.WaehleZeile(f, "Sollwertgrenze oben");
                    // The same edit as ParameterAendern, now with the input locked.
                    Tippe(f, "150");
                    Programm.Klick(f, "buttonEnter_Click");
                    Assert.Contains(Regel.Text(f, "StrEingabeGesperrt"), Gui.Meldungen);
                    Assert.True(Programm.WarteBisFrei(f));
                    // The simulator still holds 500 at 0x0102, so nothing was written.
                    Assert.Equal(500, r.Wert(0x0102));
                });
        }

        // After the question, the controller is set to its factory values; the data shown
        // is then no longer synchronous.
        [Fact]
        public void Werkseinstellung()
        {
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    // Changes the simulator, so the reset has something to set back.
                    r.Setze(0x1110, 9);
                    // Answers Yes to the question asked before the factory reset.
                    Gui.Antwort = DialogResult.Yes;
                    Programm.Klick(f, "werkseinstellungToolStripMenuItem_Click");
                    // The value at 0x1110 must be back to 5 and the shown data marked not
                    // synchronous.
                    Assert.True(Gui.Warte(() => r.Wert(0x1110) == 5 && !Programm.Synchron(f)), string.Join(" / ", Gui.Meldungen));
                });
        }

        // An unlock code is refused (here for its length) and nothing is unlocked.
        [Fact]
        public void Freischaltcode()
        {
            using (Regler r = new Regler())
                Programm.MitProgramm(r, f =>
                {
                    Gui.MeldungenLoeschen();
                    // Preset as the answer to the unlock prompt; this code is refused for its
                    // length.
                    Programm.Eingabe("0123 4567 89AB");
                    Programm.Klick(f, "lizenzToolStripMenuItem_Click");
                    Assert.True(Gui.Warte(() => MeldungEnthaelt(Regel.Text(f, "StrFalscheLaenge"))), string.Join(" / ", Gui.Meldungen));
                    Assert.True(Programm.WarteBisFrei(f));
                    Assert.False(MeldungEnthaelt(Regel.Text(f, "StrReglerIstFreigeschaltet")));
                    // The simulator itself must not be unlocked.
                    Assert.False(r.Simulator.Freigeschaltet);
                });
        }

        // Information (product and version) and help (the file beside the program).
        [Fact]
        public void InformationUndHilfe()
        {
            MitProgrammOffline(f =>
            {
                Gui.MeldungenLoeschen();
                Programm.Klick(f, "toolStripButtonInformation_Click");
                // The information message must start with the product name and a version line.
                Assert.Contains(Gui.Meldungen, m => m.StartsWith("QuaveFen\nVersion "));
                // the program looks beside its start file; under the test runner that is the
                // runner's folder, so the help file shipped beside the program is put there
                string Hilfe = Regel.Text(f, "StrHilfeDatei");
                string Beilage = Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), Hilfe);
                string Neben = Path.Combine(Application.StartupPath, Hilfe);
                // Copied only when no file is there, and the finally deletes it only then, so a
                // help file already present is never removed.
                bool Kopiert = !File.Exists(Neben);
                if (Kopiert)
                    File.Copy(Beilage, Neben);
                try
                {
                    Programm.Klick(f, "toolStripButtonHilfe_Click");
                }
                finally
                {
                    if (Kopiert)
                        File.Delete(Neben);
                }
                // Opening help must not report a missing file.
                Assert.DoesNotContain(Regel.Text(f, "StrKeineHilfe"), Gui.Meldungen);
            });
        }

        // A running read is cancelled; the buttons come back and the next read works.
        [Fact]
        public void Abbrechen()
        {
            using (Regler r = new Regler(true))
                Programm.MitProgramm(r, f =>
                {
                    ToolStripButton Abbruch = Programm.Feld<ToolStripButton>(f, "toolStripButtonAbbruch");
                    Programm.Klick(f, "ToolStripButtonReglerLesen_Click");
                    // Waits until the status text shows the parameter read running, so the cancel
                    // hits a read in progress.
                    Assert.True(Gui.Warte(() => Programm.Feld<string>(f, "MeldungsText") == Regel.Text(f, "StrParaDatenLesen")));
                    Programm.Klick(f, "toolStripButtonAbbruch_Click");
                    // The cancel button disappears and the program becomes idle.
                    Assert.True(Gui.Warte(() => !Abbruch.Visible && Programm.WarteBisFrei(f, 0)));
                    // A cancelled read leaves the data not synchronous.
                    Assert.False(Programm.Synchron(f));
                    Assert.True(Programm.Feld<ToolStripButton>(f, "ToolStripButtonReglerLesen").Enabled);
                    Programm.Klick(f, "ToolStripButtonReglerLesen_Click");
                    // The next read must complete fully, with 60000 as the limit.
                    Assert.True(Gui.Warte(() => Programm.Synchron(f), 60000), string.Join(" / ", Gui.Meldungen));
                });
        }
    }
}
