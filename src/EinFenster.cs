/*
 * Defines a custom control whose constructor builds its labels, text boxes, alarm list and buttons
 * through the designer-generated setup method.
 */
using System.Windows.Forms;

namespace QuaveFen
{
    public partial class EinFenster : Control
    {
        public EinFenster()
        {
            InitializeComponent();
        }

        private enum LEDS
        {
            LED_ROT_AUS,
            LED_ROT_EIN,
            LED_GRUEN_AUS,
            LED_GRUEN_EIN

        };
    };
}
