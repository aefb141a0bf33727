/*
 * Pairs a zone number with an on/off flag.
 */
using System.Windows.Forms;

namespace QuaveFen
{
    class TagClass
    {
        public int Zone;
        public bool On;

        /// <summary>
        /// On starts false unless Ein is passed.
        /// </summary>
        public TagClass(int Zone, bool Ein = false)
        {
            this.Zone = Zone;
            this.On = Ein;
        }
    }
}
