/*
 * Lets the user pick zones that should receive all parameters of the main form's current zone.
 * Loading fills the checklist and keeps ListenZonen in step with its rows. The copy button turns
 * each checked zone, other than the current one, into a zone-copy job on the main form's SioQueue.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace QuaveFen
{
    public partial class CopyDialog : Form
    {
        public Form1 Hauptanw;
        /// <summary>
        /// Position in Regler.ParameterSatz of the parameter used to group zones, or -1 if none was
        /// found.
        /// </summary>
        private int ListenIndex;
        //Zone je Listenplatz: gelistet sind nur die Zonen der Gruppe der aktuellen Zone
        private System.Collections.Generic.List<short> ListenZonen = new System.Collections.Generic.List<short>();

        public CopyDialog()
        {
            // Leaves Hauptanw null, and CopyDialog_Load reads it, so Hauptanw must be assigned
            // before the form loads.
            InitializeComponent();
        }

        public CopyDialog(Form1 Hauptanw)
        {
            InitializeComponent();
            this.Hauptanw = Hauptanw;
            this.ListenIndex = -1;
        }

        private void CopyDialog_Load(object sender, EventArgs e)
        {
            for (short i = 0; i < Hauptanw.Regler.ParameterSatz.Count; i++)
            {
                if (Hauptanw.Regler.ParameterSatz[i].ModbusAdresse == 32000)
                {
                    ListenIndex = i;
                    break;
                }
            }
            labelZoneCopy.Text = Hauptanw.LocRM.GetString("StrAlleParameterDerZone") + (Hauptanw.AktZone + 1).ToString() + Hauptanw.LocRM.GetString("StrAuf");
            // jetzt in der Checklist anzeigen
            System.Windows.Forms.CheckedListBox.ObjectCollection collectItems = checkedListBoxZonen.Items;

            for (int i = 1; i <= Hauptanw.Regler.Zonenzahl; i++)
            {
                // With no grouping parameter every zone is listed; otherwise only zones whose
                // value equals the current zone's. Example: values A,B,A,A with current zone 0
                // give rows Zone 1, Zone 3, Zone 4 and ListenZonen {0,2,3}.
                if (ListenIndex == -1 || (Hauptanw.Regler.ParameterSatz[ListenIndex].ParamSatzDaten[i - 1].Wert == Hauptanw.Regler.ParameterSatz[ListenIndex].ParamSatzDaten[Hauptanw.AktZone].Wert))
                {
                    collectItems.Add(Hauptanw.LocRM.GetString("StrZone") + i.ToString());
                    ListenZonen.Add((short)(i - 1));
                }
            }
            // The current zone always matches itself, so IndexOf finds its row.
            checkedListBoxZonen.SetItemCheckState(ListenZonen.IndexOf(Hauptanw.AktZone), System.Windows.Forms.CheckState.Unchecked);
        }

        private void buttonCopyNow_Click(object sender, EventArgs e)
        {
            // Kopieraktion anstarten
            for (short ZAkt = 0; ZAkt < Hauptanw.Regler.Zonenzahl; ZAkt++)
            {
                if ((Hauptanw.AktZone != ZAkt) && ListenZonen.Contains(ZAkt) && checkedListBoxZonen.GetItemChecked(ListenZonen.IndexOf(ZAkt)))
                {
                    Hauptanw.StarteProgressBar();
                    // Source is AktZone and target is ZAkt, so each checked zone gets its own job.
                    Hauptanw.SioQueue.Enqueue(new LibraryQuaveFen.BW_Object(LibraryQuaveFen.BW_AKTION.BW_ZONE_KOPIEREN, Hauptanw.AktZone, 0, 0, null, ZAkt));  // zu kopierende Zone
                }
            }
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {

            this.Close();
        }

        private void checkBoxAlleZonen_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxAlleZonen.Checked)
            {
                for (short ZAkt = 0; ZAkt < Hauptanw.Regler.Zonenzahl; ZAkt++)
                {
                    // Skips the current zone so it is never selected as its own target.
                    if (Hauptanw.AktZone != ZAkt && ListenZonen.Contains(ZAkt))
                    {
                        checkedListBoxZonen.SetItemChecked(ListenZonen.IndexOf(ZAkt), true);
                    }
                }
            }
            else
            {
                for (short ZAkt = 0; ZAkt < Hauptanw.Regler.Zonenzahl; ZAkt++)
                {
                    // Clears every listed row, including the current zone's.
                    if (ListenZonen.Contains(ZAkt))
                        checkedListBoxZonen.SetItemChecked(ListenZonen.IndexOf(ZAkt), false);
                }
            }
        }
    }
}
