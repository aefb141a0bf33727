// Stand-in for the chart control (System.Windows.Forms.DataVisualization.Charting) that Mono lacks.
// This file holds the parts of a chart (area, axes, legend, series, points, their collections) and
// the enums, each with only the members that the recording window uses. Chart.cs draws them.
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum GradientStyle { None, LeftRight, TopBottom, DiagonalLeft, DiagonalRight }

    public enum ChartHatchStyle { None, Percent80 }

    public enum ChartColorPalette { None, Bright }

    /// <summary>Only lines are drawn, whatever the type.</summary>
    public enum SeriesChartType { Line }

    /// <summary>
    /// The shown range of an axis. Not zoomed means the whole data range.
    /// </summary>
    public class AxisScaleView
    {
        internal Axis Achse;
        internal bool IsZoomed;
        internal double Min, Max;

        internal AxisScaleView(Axis achse) { Achse = achse; }

        internal void Zoom(double min, double max)
        {
            Min = Math.Min(min, max);
            Max = Math.Max(min, max);
            IsZoomed = true;
            Achse.Neuzeichnen();
        }

        /// <summary>Shows the whole data range again (all zoom steps at once).</summary>
        public void ZoomReset()
        {
            IsZoomed = false;
            Achse.Neuzeichnen();
        }
    }

    public class Axis
    {
        internal ChartArea Bereich;

        internal Axis(ChartArea bereich)
        {
            Bereich = bereich;
            ScaleView = new AxisScaleView(this);
        }

        /// <summary>Kept, but no axis title is drawn.</summary>
        public Font TitleFont { get; set; }

        public AxisScaleView ScaleView { get; private set; }

        internal void Neuzeichnen()
        {
            if (Bereich.Besitzer != null)
                Bereich.Besitzer.Invalidate();
        }
    }

    /// <summary>Mouse selection of a range on one axis, which zooms to it.</summary>
    public class Cursor
    {
        public bool IsUserSelectionEnabled { get; set; }
    }

    public class ChartArea
    {
        internal Chart Besitzer;

        public ChartArea()
        {
            AxisX = new Axis(this);
            AxisY = new Axis(this);
            CursorX = new Cursor();
            CursorY = new Cursor();
            BackColor = Color.White;
        }

        public string Name { get; set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Cursor CursorX { get; private set; }
        public Cursor CursorY { get; private set; }
        public Color BackColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public ChartHatchStyle BackHatchStyle { get; set; }
    }

    public class Legend
    {
        public Legend()
        {
            BackColor = Color.White;
            Alignment = StringAlignment.Near;
            MaximumAutoSize = 50F;
        }

        public string Name { get; set; }
        /// <summary>Place of the legend along the right side: top, middle or bottom.</summary>
        public StringAlignment Alignment { get; set; }
        public Color BackColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        /// <summary>Largest legend width in percent of the chart width.</summary>
        public float MaximumAutoSize { get; set; }
    }

    /// <summary>One point: the x value is only a label, the x position is the point's index.</summary>
    public class DataPoint
    {
        internal object XWert;
        internal double YWert;

        internal DataPoint(object x, double y) { XWert = x; YWert = y; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series reihe;

        internal DataPointCollection(Series reihe) { this.reihe = reihe; }

        /// <summary>Appends a point; points keep the order in which they were added.</summary>
        public DataPoint AddXY(object xValue, double yValue)
        {
            DataPoint p = new DataPoint(xValue, yValue);
            Add(p);
            return p;
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            reihe.Neuzeichnen();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            reihe.Neuzeichnen();
        }
    }

    public class Series
    {
        internal Chart Besitzer;
        private bool enabled = true;

        public Series(string name)
        {
            Name = name;
            ChartType = SeriesChartType.Line;
            BorderWidth = 1;
            Points = new DataPointCollection(this);
        }

        public string Name { get; set; }
        public SeriesChartType ChartType { get; set; }
        /// <summary>Line width in pixels.</summary>
        public int BorderWidth { get; set; }
        public DataPointCollection Points { get; private set; }

        /// <summary>A disabled series is neither drawn nor listed in the legend.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Neuzeichnen(); }
        }

        internal void Neuzeichnen()
        {
            if (Besitzer != null)
                Besitzer.Invalidate();
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart besitzer;

        internal SeriesCollection(Chart besitzer) { this.besitzer = besitzer; }

        public Series Add(string name)
        {
            Series s = new Series(name);
            Add(s);
            return s;
        }

        public Series this[string name]
        {
            get
            {
                foreach (Series s in this)
                    if (s.Name == name)
                        return s;
                throw new ArgumentException("Series '" + name + "' not found.");
            }
        }

        protected override void InsertItem(int index, Series item)
        {
            item.Besitzer = besitzer;
            base.InsertItem(index, item);
            besitzer.Invalidate();
        }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        private readonly Chart besitzer;

        internal ChartAreaCollection(Chart besitzer) { this.besitzer = besitzer; }

        protected override void InsertItem(int index, ChartArea item)
        {
            item.Besitzer = besitzer;
            base.InsertItem(index, item);
            besitzer.Invalidate();
        }
    }

    public class LegendCollection : Collection<Legend>
    {
    }

    public class PrintingManager
    {
        private readonly Chart besitzer;

        internal PrintingManager(Chart besitzer) { this.besitzer = besitzer; }

        /// <summary>Draws the chart as shown on screen (same zoom) into the given rectangle.</summary>
        public void PrintPaint(Graphics graphics, Rectangle position)
        {
            besitzer.Zeichnen(graphics, position, false);
        }
    }
}
