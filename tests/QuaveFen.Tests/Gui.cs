using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaveFen.Tests
{
    /// <summary>
    /// Runs every step that touches a window on one thread: Mono's WinForms keeps one message
    /// queue per thread. Message boxes that the program opens are answered with Antwort and their
    /// texts collected in Meldungen.
    /// </summary>
    public static class Gui
    {
        static readonly BlockingCollection<Action> Auftraege = new BlockingCollection<Action>();
        static readonly object Sperre = new object();
        static List<string> meldungen = new List<string>();
        public static DialogResult Antwort = DialogResult.OK;

        static Gui()
        {
            Thread t = new Thread(() =>
            {
                System.Windows.Forms.Timer Beantworter = new System.Windows.Forms.Timer();
                Beantworter.Interval = 100;
                Beantworter.Tick += (s, e) => BeantworteMeldungen();
                Beantworter.Start();
                foreach (Action a in Auftraege.GetConsumingEnumerable())
                    a();
            });
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        /// <summary>Runs a step on the window thread and hands back its exception.</summary>
        public static void Run(Action Schritt)
        {
            Exception Fehler = null;
            ManualResetEventSlim Fertig = new ManualResetEventSlim();
            Auftraege.Add(() =>
            {
                try { Schritt(); }
                catch (Exception ex) { Fehler = ex; }
                Fertig.Set();
            });
            if (!Fertig.Wait(TimeSpan.FromMinutes(3)))
                throw new TimeoutException("window thread does not answer");
            if (Fehler != null)
                throw new Exception("on the window thread: " + Fehler.Message, Fehler);
        }

        public static T Run<T>(Func<T> Schritt)
        {
            T Ergebnis = default(T);
            Run(() => { Ergebnis = Schritt(); });
            return Ergebnis;
        }

        /// <summary>Pumps messages on the window thread until the condition holds.</summary>
        public static bool Warte(Func<bool> Bedingung, int ms = 20000)
        {
            DateTime Ende = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < Ende)
            {
                Application.DoEvents();
                if (Bedingung())
                    return true;
                Thread.Sleep(20);
            }
            return Bedingung();
        }

        public static List<string> Meldungen
        {
            get { lock (Sperre) return new List<string>(meldungen); }
        }

        public static void MeldungenLoeschen()
        {
            lock (Sperre) meldungen.Clear();
        }

        /// <summary>The open forms as they stand now; null while another thread changes the list.</summary>
        static Form[] OffeneFenster()
        {
            try
            {
                Form[] Offen = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(Offen, 0);
                return Offen;
            }
            catch (Exception) { return null; }
        }

        static void BeantworteMeldungen()
        {
            Form[] Offen = OffeneFenster();
            if (Offen == null) return;
            foreach (Form f in Offen)
            {
                if (f == null || f.GetType().Name != "MessageBoxForm" || f.Tag != null)
                    continue;
                f.Tag = "beantwortet";
                FieldInfo TextFeld = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                lock (Sperre) meldungen.Add((string)TextFeld.GetValue(f));
                DialogResult Ergebnis = Antwort;
                f.BeginInvoke(new Action(() => f.DialogResult = Ergebnis));
            }
        }

        static readonly List<KeyValuePair<string, Action<Form>>> Dialoge = new List<KeyValuePair<string, Action<Form>>>();
        static readonly List<KeyValuePair<string, Action<Form>>> DialogeImmer = new List<KeyValuePair<string, Action<Form>>>();
        static readonly HashSet<Form> DialogeBeantwortet = new HashSet<Form>();
        static System.Threading.Timer DialogWaechter;

        /// <summary>
        /// Answers the next shown form of this type (a modal dialog of the program) with the step,
        /// run on the form's thread; Immer: every such form until DialogeLoeschen. Message boxes
        /// stay with Antwort.
        /// </summary>
        public static void Dialog(string Typ, Action<Form> Schritt, bool Immer = false)
        {
            lock (Sperre)
            {
                (Immer ? DialogeImmer : Dialoge).Add(new KeyValuePair<string, Action<Form>>(Typ, Schritt));
                if (DialogWaechter == null)
                    DialogWaechter = new System.Threading.Timer(o => DialogeBeantworten(), null, 100, 100);
            }
        }

        /// <summary>Drops the answers that no dialog took, and the lasting ones (Immer).</summary>
        public static void DialogeLoeschen()
        {
            lock (Sperre)
            {
                Dialoge.Clear();
                DialogeImmer.Clear();
            }
        }

        static void DialogeBeantworten()
        {
            Form[] Offen = OffeneFenster();
            if (Offen == null) return;
            foreach (Form f in Offen)
            {
                Action<Form> Schritt = null;
                lock (Sperre)
                {
                    if (f == null || DialogeBeantwortet.Contains(f) || !f.IsHandleCreated || !f.Visible)
                        continue;
                    int i = Dialoge.FindIndex(d => d.Key == f.GetType().Name);
                    int k = DialogeImmer.FindIndex(d => d.Key == f.GetType().Name);
                    if (i >= 0)
                    {
                        Schritt = Dialoge[i].Value;
                        Dialoge.RemoveAt(i);
                    }
                    else if (k >= 0)
                        Schritt = DialogeImmer[k].Value;
                    else
                        continue;
                    DialogeBeantwortet.Add(f);
                }
                try { f.BeginInvoke(new Action(() => BeantworteDialog(f, Schritt))); }
                catch (Exception) { }
            }
        }

        // a step that fails closes its dialog, so that the test goes on and fails on its result;
        // the error is kept with the messages
        static void BeantworteDialog(Form f, Action<Form> Schritt)
        {
            try
            {
                Schritt(f);
            }
            catch (Exception ex)
            {
                lock (Sperre) meldungen.Add(f.GetType().Name + ": " + (ex.InnerException ?? ex).Message);
                f.Close();
            }
        }
    }
}
