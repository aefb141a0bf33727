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
                Beantworter.Tick += (s, e) => Beantworte();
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

        static void Beantworte()
        {
            Form[] Offen;
            try
            {
                Offen = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(Offen, 0);
            }
            catch (Exception) { return; }
            foreach (Form f in Offen)
            {
                if (f == null || f.GetType().Name != "MessageBoxForm" || f.Tag != null)
                    continue;
                f.Tag = "beantwortet";
                FieldInfo Text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                lock (Sperre) meldungen.Add((string)Text.GetValue(f));
                DialogResult Ergebnis = Antwort;
                f.BeginInvoke(new Action(() => f.DialogResult = Ergebnis));
            }
        }
    }
}
