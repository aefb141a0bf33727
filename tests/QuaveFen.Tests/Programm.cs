using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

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
    }
}
