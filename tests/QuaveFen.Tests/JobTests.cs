using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QuaveFen.Tests
{
    public class JobTests
    {
        // Job 4: reading the controller builds the tree, the header and the sync state.
        [Fact]
        public void ReglerLesen()
        {
            using (new Regler())
                Gui.Run(() =>
                {
                    Form1 f = Programm.StarteOnline();
                    Console.WriteLine(string.Join("|", f.treeView1.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text + "(" + n.Nodes.Count + ")")));
                    Console.WriteLine(f.Text + " / " + f.Regler.ParameterSatz.Count);
                    Programm.WaehleKnoten(f, "Zone 2", "Softstart");
                    Console.WriteLine(string.Join("|", Programm.Zeilen(f).Select(k => k.Key + "=" + k.Value)));
                    Programm.Schliesse(f);
                });
        }
    }
}
