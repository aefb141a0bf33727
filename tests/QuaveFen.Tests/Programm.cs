using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using LibraryQuaveFen;

namespace QuaveFen.Tests
{
    /// <summary>
    /// The main window as the program starts it, on the window thread, with its settings file
    /// pointed at this machine beforehand.
    /// </summary>
    public static class Programm
    {
        public static string IniPfad
        {
            get { return Path.ChangeExtension(Application.UserAppDataPath + "\\" + Application.ProductName, "bin").Replace('\\', '/'); }
        }

        /// <summary>Writes the settings file that Form1_Load reads.</summary>
        public static void Einstellungen(Action<SaveParameter> Aendern)
        {
            SaveParameter p = new SaveParameter();
            p.IP_Adresse = "127.0.0.1";
            Aendern?.Invoke(p);
            Directory.CreateDirectory(Path.GetDirectoryName(IniPfad));
            using (Stream s = File.Create(IniPfad))
                new BinaryFormatter().Serialize(s, p);
        }

        public static SaveParameter GespeicherteEinstellungen()
        {
            using (Stream s = File.OpenRead(IniPfad))
                return (SaveParameter)new BinaryFormatter().Deserialize(s);
        }

        /// <summary>Creates and shows Form1 on the window thread (call from Gui.Run).</summary>
        public static Form1 Starte()
        {
            Form1 f = new Form1();
            f.Show();
            Application.DoEvents();
            return f;
        }

        public static void Schliesse(Form1 f)
        {
            f.Close();
            Application.DoEvents();
            f.Dispose();
        }

        public static T Feld<T>(object o, string Name)
        {
            return (T)o.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static void SetzeFeld(object o, string Name, object Wert)
        {
            o.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, Wert);
        }

        public static object Rufe(object o, string Name, params object[] Argumente)
        {
            try
            {
                return o.GetType().GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, Argumente);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>A designer handler, as a click calls it.</summary>
        public static void Klick(Form1 f, string Handler)
        {
            Rufe(f, Handler, f, EventArgs.Empty);
        }

        /// <summary>
        /// Starts Form1 over TCP 127.0.0.1 (call from Gui.Run) and waits until the controller is
        /// online, read at start (AutoLoadAtStart) and shown: tree built, state synchronous.
        /// </summary>
        public static Form1 StarteOnline(Action<SaveParameter> Aendern = null)
        {
            Einstellungen(p => { p.TCPAusgewaehlt = true; p.AutoLoadAtStart = true; Aendern?.Invoke(p); });
            Form1 f = Starte();
            if (!Gui.Warte(() => f.ReglerOnline && Synchron(f) && f.treeView1.Nodes.Count > 0, 60000))
                throw new TimeoutException("controller not read at start");
            return f;
        }

        /// <summary>
        /// Runs the steps on the window thread with Form1 started online at this stand-in
        /// (StarteOnline), and closes it. A locked stand-in makes the program ask for its unlock
        /// code after each read: cancelled, unless a step answers it first.
        /// </summary>
        public static void MitProgramm(Regler r, Action<Form1> Schritte, Action<SaveParameter> Aendern = null)
        {
            Gui.DialogeLoeschen();
            if (!r.Simulator.Freigeschaltet)
                Gui.Dialog("EingabeDialog", d => d.DialogResult = DialogResult.Cancel, true);
            try
            {
                Gui.Run(() =>
                {
                    Form1 f = StarteOnline(Aendern);
                    try { Schritte(f); }
                    finally { Schliesse(f); }
                });
            }
            finally
            {
                Gui.DialogeLoeschen();
                Gui.Antwort = DialogResult.OK;
            }
        }

        /// <summary>A control of a dialog by name.</summary>
        public static T Element<T>(Form d, string Name) where T : Control
        {
            return (T)d.Controls.Find(Name, true)[0];
        }

        /// <summary>The sync button shows "Synchronous" after a complete read or write.</summary>
        public static bool Synchron(Form1 f)
        {
            return Feld<Button>(f, "buttonSynchron").Text == f.LocRM.GetString("StrSynchron");
        }

        /// <summary>Pumps until the worker is idle with no job waiting but the cyclic check.</summary>
        public static bool WarteBisFrei(Form1 f, int ms = 30000)
        {
            System.ComponentModel.BackgroundWorker w = Feld<System.ComponentModel.BackgroundWorker>(f, "backgroundWorker1");
            return Gui.Warte(() => !w.IsBusy && f.SioQueue.Count == 0, ms);
        }

        /// <summary>Selects a tree node by its path of texts or keys below the root (as a click does).</summary>
        public static TreeNode WaehleKnoten(Form1 f, params string[] Pfad)
        {
            TreeNodeCollection Knoten = f.treeView1.Nodes[0].Nodes;
            TreeNode n = null;
            foreach (string Text in Pfad)
            {
                n = null;
                foreach (TreeNode k in Knoten)
                    if (n == null && (k.Text == Text || k.Name == Text))
                        n = k;
                if (n == null)
                    throw new ArgumentException("no tree node " + Text);
                Knoten = n.Nodes;
            }
            f.treeView1.SelectedNode = n;
            Application.DoEvents();
            return n;
        }

        /// <summary>The grid's rows as name -> shown value.</summary>
        public static System.Collections.Generic.Dictionary<string, string> Zeilen(Form1 f)
        {
            var d = new System.Collections.Generic.Dictionary<string, string>();
            foreach (DataGridViewRow r in f.dataGridViewRegler.Rows)
                d[(string)r.Cells[(int)DG_KONF.Name].Value] = Convert.ToString(r.Cells[(int)DG_KONF.Wert].Value);
            return d;
        }

        /// <summary>Selects the grid row of a parameter (as a click on it does).</summary>
        public static void WaehleZeile(Form1 f, string Name)
        {
            foreach (DataGridViewRow r in f.dataGridViewRegler.Rows)
                if ((string)r.Cells[(int)DG_KONF.Name].Value == Name)
                {
                    f.dataGridViewRegler.CurrentCell = r.Cells[(int)DG_KONF.Name];
                    r.Selected = true;
                    Application.DoEvents();
                    return;
                }
            throw new ArgumentException("no grid row " + Name);
        }

        /// <summary>
        /// Answers the next file dialog (Mono's dialog form) with this file, as typing its name and
        /// clicking Open or Save does.
        /// </summary>
        public static void DateiDialog(FileDialog d, string Datei)
        {
            Gui.Dialog("DialogForm", x =>
            {
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d)).Text = Datei;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { d, EventArgs.Empty });
            });
        }

        /// <summary>Answers the next print dialog with OK: the default printer.</summary>
        public static void DruckDialog(PrintDialog d)
        {
            Gui.Dialog("DialogForm", x => typeof(PrintDialog).GetMethod("OnClickOkButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { d, EventArgs.Empty }));
        }

        /// <summary>Answers the next input dialog (EingabeDialog) with this text and OK.</summary>
        public static void Eingabe(string Text)
        {
            Gui.Dialog("EingabeDialog", d =>
            {
                Element<TextBox>(d, "textBoxEingabe").Text = Text;
                d.DialogResult = DialogResult.OK;
            });
        }
    }
}
