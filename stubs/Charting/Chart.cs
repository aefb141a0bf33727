// Stand-in for the chart control (System.Windows.Forms.DataVisualization.Charting) that Mono lacks.
// A plain line chart: background, one chart area with axes, grid and tick labels, every enabled
// series as a line in a palette colour, a legend on the right, and zoom by dragging the mouse over
// the plot. The x axis is the point index, labelled with the points' x values. Screen and
// PrintPaint share one drawing method (Zeichnen).
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control, ISupportInitialize
    {
        // Colours of the Bright palette, taken in turn by series index
        private static readonly Color[] BrightFarben =
        {
            Color.Green, Color.Blue, Color.Purple, Color.Lime, Color.Fuchsia, Color.Teal,
            Color.Yellow, Color.Gray, Color.Aqua, Color.Navy, Color.Maroon, Color.Red,
            Color.Olive, Color.Silver, Color.Tomato, Color.Moccasin
        };

        // Plot rectangle and shown ranges of the last screen paint, for the mouse selection
        private Rectangle plotFlaeche;
        private double xMin, xMax, yMin, yMax;

        // Mouse selection in progress
        private bool ziehen;
        private Point ziehStart, ziehEnde;

        public Chart()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            ChartAreas = new ChartAreaCollection(this);
            Legends = new LegendCollection();
            Series = new SeriesCollection(this);
            Printing = new PrintingManager(this);
        }

        public GradientStyle BackGradientStyle { get; set; }
        public Color BackSecondaryColor { get; set; }
        /// <summary>
        /// Stored but never read in this stub: series always get the Bright colours by index
        /// through Farbe, whereas the library's Chart colours series from the selected Palette.
        /// </summary>
        public ChartColorPalette Palette { get; set; }
        public ChartAreaCollection ChartAreas { get; private set; }
        public LegendCollection Legends { get; private set; }
        public SeriesCollection Series { get; private set; }
        public PrintingManager Printing { get; private set; }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(false);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Zeichnen(e.Graphics, ClientRectangle, true);

            if (ziehen)
            {
                Rectangle auswahl = AuswahlRechteck();
                using (Brush b = new SolidBrush(Color.FromArgb(70, Color.Gray)))
                    e.Graphics.FillRectangle(b, auswahl);
                e.Graphics.DrawRectangle(Pens.DimGray, auswahl);
            }
        }

        /// <summary>
        /// Draws the whole chart into r. Only the screen paint (bildschirm) remembers the plot
        /// rectangle and ranges for the mouse selection.
        /// </summary>
        internal void Zeichnen(Graphics g, Rectangle r, bool bildschirm)
        {
            Flaeche(g, r, BackColor, BackSecondaryColor, BackGradientStyle, ChartHatchStyle.None);
            if (ChartAreas.Count == 0 || r.Width < 40 || r.Height < 40)
                return;
            // Only the first chart area is drawn; every series belongs to it.
            ChartArea area = ChartAreas[0];
            Font font = Font;

            // Legend on the right side, listing the enabled series
            int anzahlAn = 0, textBreite = 0;
            foreach (Series s in Series)
            {
                if (!s.Enabled) continue;
                anzahlAn++;
                textBreite = Math.Max(textBreite, (int)g.MeasureString(s.Name, font).Width);
            }
            int rechts = r.Right - 5;
            if (Legends.Count > 0 && anzahlAn > 0)
            {
                // Only the first legend is drawn here, always on the right with only Alignment
                // honoured; the library draws every legend and places each by its Docking.
                Legend legend = Legends[0];
                int zeile = font.Height + 4;
                int lb = Math.Min(textBreite + 40, (int)(r.Width * legend.MaximumAutoSize / 100));
                int lh = Math.Min(anzahlAn * zeile + 8, r.Height - 10);
                int ly = r.Top + 5;
                if (legend.Alignment == StringAlignment.Center) ly = r.Top + (r.Height - lh) / 2;
                else if (legend.Alignment == StringAlignment.Far) ly = r.Bottom - 5 - lh;
                Rectangle lr = new Rectangle(r.Right - 5 - lb, ly, lb, lh);
                Flaeche(g, lr, legend.BackColor, Color.White, legend.BackGradientStyle, ChartHatchStyle.None);
                int y = lr.Top + 4;
                for (int i = 0; i < Series.Count && y + zeile <= lr.Bottom; i++)
                {
                    if (!Series[i].Enabled) continue;
                    using (Pen p = new Pen(Farbe(i), 3))
                        g.DrawLine(p, lr.Left + 6, y + zeile / 2, lr.Left + 26, y + zeile / 2);
                    g.DrawString(Series[i].Name, font, Brushes.Black, new RectangleF(lr.Left + 32, y + 2, lb - 34, zeile));
                    y += zeile;
                }
                rechts = lr.Left - 5;
            }

            Rectangle ar = Rectangle.FromLTRB(r.Left + 5, r.Top + 5, rechts, r.Bottom - 5);
            if (ar.Width < 40) return;
            Flaeche(g, ar, area.BackColor, Color.White, area.BackGradientStyle, area.BackHatchStyle);

            // X range: point indices, or the zoomed view
            int punkte = 0;
            foreach (Series s in Series)
                if (s.Enabled) punkte = Math.Max(punkte, s.Points.Count);
            // The library places points by their X values unless the series is X-value indexed;
            // this stub always spaces them by index.
            double x0 = 0, x1 = Math.Max(punkte - 1, 1);
            if (area.AxisX.ScaleView.IsZoomed) { x0 = area.AxisX.ScaleView.Min; x1 = area.AxisX.ScaleView.Max; }

            // Y range: the shown points rounded out to whole steps, or the zoomed view
            double y0 = double.MaxValue, y1 = double.MinValue;
            foreach (Series s in Series)
            {
                if (!s.Enabled) continue;
                for (int i = Math.Max(0, (int)Math.Floor(x0)); i < s.Points.Count && i <= Math.Ceiling(x1); i++)
                {
                    y0 = Math.Min(y0, s.Points[i].YWert);
                    y1 = Math.Max(y1, s.Points[i].YWert);
                }
            }
            if (y0 > y1) { y0 = 0; y1 = 100; }
            if (y0 == y1) { y0 -= 1; y1 += 1; }
            if (area.AxisY.ScaleView.IsZoomed) { y0 = area.AxisY.ScaleView.Min; y1 = area.AxisY.ScaleView.Max; }
            double schritt = Schritt((y1 - y0) / 5);
            if (!area.AxisY.ScaleView.IsZoomed)
            {
                y0 = Math.Floor(y0 / schritt) * schritt;
                y1 = Math.Ceiling(y1 / schritt) * schritt;
            }
            int stellen = Math.Max(0, -(int)Math.Floor(Math.Log10(schritt)));
            string format = "F" + stellen;

            // Plot rectangle inside the area, leaving room for the tick labels
            int yTextBreite = 0;
            long kVon = (long)Math.Ceiling(y0 / schritt - 1e-9), kBis = (long)Math.Floor(y1 / schritt + 1e-9);
            for (long k = kVon; k <= kBis; k++)
                yTextBreite = Math.Max(yTextBreite, (int)g.MeasureString((k * schritt).ToString(format), font).Width);
            Rectangle pr = Rectangle.FromLTRB(ar.Left + yTextBreite + 8, ar.Top + 10, ar.Right - 15, ar.Bottom - font.Height - 8);
            if (pr.Width < 10 || pr.Height < 10) return;
            if (bildschirm)
            {
                plotFlaeche = pr;
                xMin = x0; xMax = x1; yMin = y0; yMax = y1;
            }

            // Y grid and labels
            using (Pen gitter = new Pen(Color.FromArgb(160, Color.Gray)))
            {
                for (long k = kVon; k <= kBis; k++)
                {
                    double w = k * schritt;
                    float py = (float)(pr.Bottom - (w - y0) / (y1 - y0) * pr.Height);
                    g.DrawLine(gitter, pr.Left, py, pr.Right, py);
                    string t = w.ToString(format);
                    SizeF ts = g.MeasureString(t, font);
                    g.DrawString(t, font, Brushes.Black, pr.Left - ts.Width - 3, py - ts.Height / 2);
                }

                // X grid and labels: every n-th point index, labelled with its x value
                Series laengste = null;
                foreach (Series s in Series)
                    if (s.Enabled && (laengste == null || s.Points.Count > laengste.Points.Count)) laengste = s;
                if (laengste != null && laengste.Points.Count > 0)
                {
                    int lw = (int)g.MeasureString(Convert.ToString(laengste.Points[0].XWert), font).Width + 16;
                    int n = Math.Max(1, (int)Math.Ceiling((x1 - x0) / Math.Max(1, pr.Width / lw)));
                    for (int i = (int)Math.Ceiling(x0 / n) * n; i <= x1 && i < laengste.Points.Count; i += n)
                    {
                        if (i < 0) continue;
                        float px = (float)(pr.Left + (i - x0) / (x1 - x0) * pr.Width);
                        g.DrawLine(gitter, px, pr.Top, px, pr.Bottom);
                        string t = Convert.ToString(laengste.Points[i].XWert);
                        SizeF ts = g.MeasureString(t, font);
                        g.DrawString(t, font, Brushes.Black, px - ts.Width / 2, pr.Bottom + 4);
                    }
                }
            }
            g.DrawLine(Pens.Black, pr.Left, pr.Top, pr.Left, pr.Bottom);
            g.DrawLine(Pens.Black, pr.Left, pr.Bottom, pr.Right, pr.Bottom);

            // The lines, clipped to the plot rectangle
            GraphicsState zustand = g.Save();
            g.SetClip(pr);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            for (int si = 0; si < Series.Count; si++)
            {
                Series s = Series[si];
                if (!s.Enabled || s.Points.Count == 0) continue;
                int von = Math.Max(0, (int)Math.Floor(x0) - 1);
                int bis = Math.Min(s.Points.Count - 1, (int)Math.Ceiling(x1) + 1);
                if (bis < von) continue;
                PointF[] linie = new PointF[bis - von + 1];
                for (int i = von; i <= bis; i++)
                    linie[i - von] = new PointF((float)(pr.Left + (i - x0) / (x1 - x0) * pr.Width),
                                                (float)(pr.Bottom - (s.Points[i].YWert - y0) / (y1 - y0) * pr.Height));
                using (Pen p = new Pen(Farbe(si), s.BorderWidth))
                using (Brush b = new SolidBrush(Farbe(si)))
                {
                    if (linie.Length > 1)
                        g.DrawLines(p, linie);
                    else
                        g.FillEllipse(b, linie[0].X - 3, linie[0].Y - 3, 6, 6);
                }
            }
            g.Restore(zustand);
        }

        private Color Farbe(int index)
        {
            return BrightFarben[index % BrightFarben.Length];
        }

        // Round step 1, 2 or 5 times a power of ten, at least the given raw step
        private static double Schritt(double roh)
        {
            double zehner = Math.Pow(10, Math.Floor(Math.Log10(roh)));
            double norm = roh / zehner;
            return (norm <= 1 ? 1 : norm <= 2 ? 2 : norm <= 5 ? 5 : 10) * zehner;
        }

        // Fills a rectangle: hatch if set, else gradient from c1 to c2, else plain c1
        private static void Flaeche(Graphics g, Rectangle r, Color c1, Color c2, GradientStyle gs, ChartHatchStyle hs)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            if (c2.IsEmpty) c2 = Color.White;
            Brush b;
            // Percent80 is the only hatch this stub draws; the library's Chart draws every
            // ChartHatchStyle.
            if (hs == ChartHatchStyle.Percent80)
                b = new HatchBrush(HatchStyle.Percent80, c1, c2);
            else if (gs == GradientStyle.None)
                b = new SolidBrush(c1);
            else
            {
                // Every gradient style other than these three, such as Center, HorizontalCenter or
                // VerticalCenter, falls to a 135-degree diagonal here, while the library draws
                // each of them as its own centred gradient.
                float winkel = gs == GradientStyle.LeftRight ? 0f : gs == GradientStyle.TopBottom ? 90f :
                               gs == GradientStyle.DiagonalLeft ? 45f : 135f;
                b = new LinearGradientBrush(r, c1, c2, winkel);
            }
            using (b)
                g.FillRectangle(b, r);
        }

        // The selection: the dragged x range (full height), the dragged y range (full width), or both
        private Rectangle AuswahlRechteck()
        {
            ChartArea area = ChartAreas[0];
            int l = plotFlaeche.Left, rr = plotFlaeche.Right, o = plotFlaeche.Top, u = plotFlaeche.Bottom;
            if (area.CursorX.IsUserSelectionEnabled) { l = Math.Min(ziehStart.X, ziehEnde.X); rr = Math.Max(ziehStart.X, ziehEnde.X); }
            if (area.CursorY.IsUserSelectionEnabled) { o = Math.Min(ziehStart.Y, ziehEnde.Y); u = Math.Max(ziehStart.Y, ziehEnde.Y); }
            return Rectangle.FromLTRB(l, o, rr, u);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || ChartAreas.Count == 0 || !plotFlaeche.Contains(e.Location))
                return;
            if (ChartAreas[0].CursorX.IsUserSelectionEnabled || ChartAreas[0].CursorY.IsUserSelectionEnabled)
            {
                ziehen = true;
                ziehStart = ziehEnde = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!ziehen) return;
            ziehEnde = new Point(Math.Max(plotFlaeche.Left, Math.Min(plotFlaeche.Right, e.X)),
                                 Math.Max(plotFlaeche.Top, Math.Min(plotFlaeche.Bottom, e.Y)));
            Invalidate();
        }

        /// <summary>Zooms each selection-enabled axis to the dragged range if it is a few pixels wide.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!ziehen) return;
            ziehen = false;
            ChartArea area = ChartAreas[0];
            if (area.CursorX.IsUserSelectionEnabled && Math.Abs(ziehEnde.X - ziehStart.X) >= 4)
                area.AxisX.ScaleView.Zoom(xMin + (double)(ziehStart.X - plotFlaeche.Left) / plotFlaeche.Width * (xMax - xMin),
                                          xMin + (double)(ziehEnde.X - plotFlaeche.Left) / plotFlaeche.Width * (xMax - xMin));
            if (area.CursorY.IsUserSelectionEnabled && Math.Abs(ziehEnde.Y - ziehStart.Y) >= 4)
                area.AxisY.ScaleView.Zoom(yMin + (double)(plotFlaeche.Bottom - ziehStart.Y) / plotFlaeche.Height * (yMax - yMin),
                                          yMin + (double)(plotFlaeche.Bottom - ziehEnde.Y) / plotFlaeche.Height * (yMax - yMin));
            Invalidate();
        }
    }
}
