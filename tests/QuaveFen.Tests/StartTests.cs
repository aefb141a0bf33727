using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace QuaveFen.Tests
{
    public class StartTests
    {
        // The window opens with the settings saved last time and saves them on closing.
        [Fact]
        public void StartUndSchliessenSpeichertUndLiestEinstellungen()
        {
            Programm.Einstellungen(p => { p.TCPAusgewaehlt = false; p.PortName = "KEINPORT"; p.HauptfensterSize = new Size(900, 650); });
            Gui.Run(() =>
            {
                Form1 f = Programm.Starte();
                Assert.Equal(new Size(900, 650), f.Size);
                f.Size = new Size(940, 700);
                Programm.Schliesse(f);
            });
            Assert.Equal(new Size(940, 700), Programm.GespeicherteEinstellungen().HauptfensterSize);
            Gui.Run(() =>
            {
                Form1 f = Programm.Starte();
                Assert.Equal(new Size(940, 700), f.Size);
                Programm.Schliesse(f);
            });

            // a settings file that can't be read is written anew on closing (the program is
            // closed before it connects to the default address)
            File.WriteAllText(Programm.IniPfad, "kaputt");
            Gui.Run(() =>
            {
                Form1 f = Programm.Starte();
                Programm.Feld<Timer>(f, "timer3_Zykl_Sio").Stop();
                Programm.Schliesse(f);
            });
            Assert.Equal(new SaveParameter().HauptfensterSize, Programm.GespeicherteEinstellungen().HauptfensterSize);
        }
    }
}
