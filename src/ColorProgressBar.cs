/*
 * Draws a progress bar itself: a filled part in the bar colour, solid or as dashed blocks, inside
 * a one-pixel border. Minimum, Maximum and Value keep minimum <= Value <= maximum by pulling the
 * other bounds along. Every visual setter calls Invalidate, so OnPaint redraws from the fields.
 * PerformStep and Decrement go through the Value setter, so they are clamped the same way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaveFen
{
    /// <summary>
    /// Fortschrittsbalken mit frei wählbarer Balken- und Rahmenfarbe, zeichnet sich selbst.
    /// Value bleibt immer zwischen Minimum und Maximum.
    /// </summary>
    public class ColorProgressBar : Control
    {
        /// <summary>
        /// Chooses the branch in OnPaint; every value other than Solid is drawn dashed.
        /// </summary>
        public enum FillStyles
        {
            Solid,
            Dashed
        }

        private Color barColor = Color.LightSteelBlue;
        private Color borderColor = Color.Black;
        private FillStyles fillStyle = FillStyles.Solid;
        private int minimum = 0;
        private int maximum = 100;
        private int step = 10;
        /// <summary>
        /// Current value, kept within minimum..maximum by the setters; OnPaint and the step methods
        /// read it directly.
        /// </summary>
        private int wert = 0;

        public ColorProgressBar()
        {
            // Selbst zeichnen, ohne Flackern, bei Größenänderung neu zeichnen
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        [Category("ColorProgressBar")]
        public Color BarColor
        {
            get { return barColor; }
            set
            {
                barColor = value;
                Invalidate();
            }
        }

        [Category("ColorProgressBar")]
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        [Category("ColorProgressBar")]
        public FillStyles FillStyle
        {
            get { return fillStyle; }
            set
            {
                fillStyle = value;
                Invalidate();
            }
        }

        [Category("ColorProgressBar")]
        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                // A new minimum above maximum drags maximum up to it. Example: range 0..100 with
                // Value 0 and Minimum = 150 gives 150..150 and Value 150.
                if (maximum < minimum)
                {
                    maximum = minimum;
                }
                if (wert < minimum)
                {
                    wert = minimum;
                }
                Invalidate();
            }
        }

        [Category("ColorProgressBar")]
        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Mirrors Minimum. Example: range 0..100 with Value 0 and Maximum = -5 gives
                // -5..-5 and Value -5.
                maximum = value;
                if (minimum > maximum)
                {
                    minimum = maximum;
                }
                if (wert > maximum)
                {
                    wert = maximum;
                }
                Invalidate();
            }
        }

        [Category("ColorProgressBar")]
        public int Step
        {
            get { return step; }
            // Only stored, with no redraw, because the painted bar does not depend on the step.
            set { step = value; }
        }

        [Category("ColorProgressBar")]
        public int Value
        {
            get { return wert; }
            set
            {
                // Werte außerhalb des Bereichs werden auf Minimum bzw. Maximum begrenzt
                if (value < minimum)
                {
                    wert = minimum;
                }
                else if (value > maximum)
                {
                    wert = maximum;
                }
                else
                {
                    wert = value;
                }
                Invalidate();
            }
        }

        // Um Step weiterschalten (höchstens bis Maximum)
        public void PerformStep()
        {
            // Goes through Value, so the result is clamped. Example: range 0..100, Value 95 and
            // Step 10 give 100, not 105.
            Value = wert + step;
        }

        // Um Anzahl zurückschalten (höchstens bis Minimum)
        public void Decrement(int Anzahl)
        {
            // The setter clamps at Minimum; a negative Anzahl moves the value up instead.
            Value = wert - Anzahl;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            // Gefüllter Anteil innerhalb des Rahmens
            int Innenbreite = ClientRectangle.Width - 2;
            int Innenhoehe = ClientRectangle.Height - 2;
            int Fuellbreite = 0;
            // An empty range would divide by zero, so the fill stays 0 in that case.
            if ((maximum > minimum) && (Innenbreite > 0))
            {
                // Scales the value linearly into the inner width, and the long cast keeps the
                // product from overflowing int. Example: range 0..100, Value 25 and inner width
                // 200 give 25*200/100 = 50 pixels.
                Fuellbreite = (int)((long)(wert - minimum) * Innenbreite / (maximum - minimum));
            }

            if ((Fuellbreite > 0) && (Innenhoehe > 0))
            {
                using (SolidBrush Pinsel = new SolidBrush(barColor))
                {
                    if (fillStyle == FillStyles.Solid)
                    {
                        g.FillRectangle(Pinsel, 1, 1, Fuellbreite, Innenhoehe);
                    }
                    else
                    {
                        // Gestrichelt: Blöcke von 8 Pixel mit 2 Pixel Abstand
                        for (int x = 0; x < Fuellbreite; x += 10)
                        {
                            // The last block is cut at the fill edge. Example: a fill of 25 has
                            // blocks starting at 0, 10 and 20, and the last one is 5 wide.
                            int Blockbreite = Math.Min(8, Fuellbreite - x);
                            g.FillRectangle(Pinsel, 1 + x, 1, Blockbreite, Innenhoehe);
                        }
                    }
                }
            }

            // Rahmen
            using (Pen Stift = new Pen(borderColor))
            {
                // DrawRectangle with a one-pixel pen covers one pixel more than the given size, so
                // Width - 1 and Height - 1 put the border on the outermost pixels.
                g.DrawRectangle(Stift, 0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
            }
        }
    }
}
