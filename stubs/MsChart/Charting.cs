// Stand-in for MS Chart for Windows Forms (System.Windows.Forms.DataVisualization.Charting): the chart, its areas, axes, series and points, holding state only (no drawing).
namespace System.Windows.Forms.DataVisualization.Charting
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Drawing;
	using System.Linq;

	/// <summary>Kinds of series.</summary>
	public enum SeriesChartType { Line, Candlestick, Point }

	/// <summary>Kinds of axis values.</summary>
	public enum ChartValueType { Auto, DateTime }

	/// <summary>Point markers.</summary>
	public enum MarkerStyle { None, Circle, Diamond }

	/// <summary>Background gradients.</summary>
	public enum GradientStyle { None, TopBottom }

	/// <summary>Line dash styles.</summary>
	public enum ChartDashStyle { NotSet, Solid }

	/// <summary>Scroll bar buttons.</summary>
	public enum ScrollBarButtonStyles { None, All }

	/// <summary>Interval units.</summary>
	public enum DateTimeIntervalType { Auto, Number, Minutes, Hours, Days, NotSet }

	/// <summary>How intervals are chosen.</summary>
	public enum IntervalAutoMode { FixedCount, VariableCount }

	/// <summary>Whether an axis shows.</summary>
	public enum AxisEnabled { Auto, True, False }

	/// <summary>What aligned areas share.</summary>
	public enum AreaAlignmentStyles { None, All }

	/// <summary>The direction areas are aligned in.</summary>
	public enum AreaAlignmentOrientations { None, Vertical }

	/// <summary>Scroll targets.</summary>
	public enum ScrollType { First, Last }

	/// <summary>Series palettes.</summary>
	public enum ChartColorPalette { None, SemiTransparent }

	/// <summary>A point of a series.</summary>
	public class DataPoint
	{
		/// <summary>An empty point.</summary>
		public DataPoint()
		{
		}

		/// <summary>A point at x with the y values.</summary>
		public DataPoint(double xValue, double[] yValues)
		{
			XValue = xValue;
			YValues = yValues;
		}

		/// <summary>The x value.</summary>
		public double XValue { get; set; }

		/// <summary>The y values.</summary>
		public double[] YValues { get; set; } = new double[1];

		/// <summary>Whether the point is a gap.</summary>
		public bool IsEmpty { get; set; }

		/// <summary>The colour.</summary>
		public Color Color { get; set; }

		/// <summary>The border colour.</summary>
		public Color BorderColor { get; set; }

		/// <summary>The second gradient colour.</summary>
		public Color BackSecondaryColor { get; set; }

		/// <summary>The tool tip.</summary>
		public string ToolTip { get; set; }

		/// <summary>Sets the y values.</summary>
		public void SetValueY(params object[] yValues) => YValues = yValues.Select(Convert.ToDouble).ToArray();
	}

	/// <summary>The points of a series.</summary>
	public class DataPointCollection : Collection<DataPoint>
	{
		/// <summary>The first point whose value ("X", "Y" or "Y2"…) equals the given one, or null.</summary>
		public DataPoint FindByValue(double value, string useValue)
		{
			int index = useValue == "X" || useValue == "Y" ? 0 : int.Parse(useValue.Substring(1)) - 1;
			return this.FirstOrDefault(p => useValue == "X" ? p.XValue == value : p.YValues.Length > index && p.YValues[index] == value);
		}
	}

	/// <summary>A named chart item.</summary>
	public abstract class ChartNamedElement
	{
		/// <summary>Creates the item.</summary>
		protected ChartNamedElement(string name) => Name = name;

		/// <summary>The name.</summary>
		public string Name { get; set; }
	}

	/// <summary>A data series.</summary>
	public class Series : ChartNamedElement
	{
		/// <summary>Creates the series.</summary>
		public Series(string name) : base(name) { }

		/// <summary>The name of the area it is drawn in.</summary>
		public string ChartArea { get; set; }
		/// <summary>The kind.</summary>
		public SeriesChartType ChartType { get; set; }
		/// <summary>The kind of x values.</summary>
		public ChartValueType XValueType { get; set; }
		/// <summary>Whether x is the point position.</summary>
		public bool IsXValueIndexed { get; set; }
		/// <summary>The line width.</summary>
		public int BorderWidth { get; set; }
		/// <summary>The label format.</summary>
		public string LabelFormat { get; set; }
		/// <summary>The marker.</summary>
		public MarkerStyle MarkerStyle { get; set; }
		/// <summary>The marker size.</summary>
		public int MarkerSize { get; set; }
		/// <summary>The marker colour.</summary>
		public Color MarkerColor { get; set; }
		/// <summary>The marker border colour.</summary>
		public Color MarkerBorderColor { get; set; }
		/// <summary>The legend text.</summary>
		public string LegendText { get; set; }
		/// <summary>The points.</summary>
		public DataPointCollection Points { get; } = new();
	}

	/// <summary>A legend.</summary>
	public class Legend : ChartNamedElement
	{
		/// <summary>Creates the legend.</summary>
		public Legend(string name) : base(name) { }

		/// <summary>The background.</summary>
		public Color BackColor { get; set; }
		/// <summary>The second gradient colour.</summary>
		public Color BackSecondaryColor { get; set; }
		/// <summary>The gradient.</summary>
		public GradientStyle BackGradientStyle { get; set; }
		/// <summary>The border colour.</summary>
		public Color BorderColor { get; set; }
		/// <summary>The border style.</summary>
		public ChartDashStyle BorderDashStyle { get; set; }
		/// <summary>The shadow colour.</summary>
		public Color ShadowColor { get; set; }
		/// <summary>The area it is docked to.</summary>
		public string DockedToChartArea { get; set; }
	}

	/// <summary>The scroll bar of an axis.</summary>
	public class AxisScrollBar
	{
		/// <summary>The size.</summary>
		public double Size { get; set; }
		/// <summary>Whether it shows.</summary>
		public bool Enabled { get; set; }
		/// <summary>The buttons.</summary>
		public ScrollBarButtonStyles ButtonStyle { get; set; }
		/// <summary>Whether it sits inside the plot.</summary>
		public bool IsPositionedInside { get; set; }
	}

	/// <summary>The visible range of an axis.</summary>
	public class AxisScaleView
	{
		/// <summary>Whether it may be zoomed.</summary>
		public bool Zoomable { get; set; }
		/// <summary>The unit of the size.</summary>
		public DateTimeIntervalType SizeType { get; set; }
		/// <summary>The unit of a small scroll.</summary>
		public DateTimeIntervalType SmallScrollSizeType { get; set; }
		/// <summary>The small scroll.</summary>
		public double SmallScrollSize { get; set; }
		/// <summary>Whether a part is shown.</summary>
		public bool IsZoomed { get; set; }
		/// <summary>The smallest value shown.</summary>
		public double ViewMinimum { get; set; }
		/// <summary>The largest value shown.</summary>
		public double ViewMaximum { get; set; }
		/// <summary>Scrolls to the target.</summary>
		public void Scroll(ScrollType type)
		{
			var size = ViewMaximum - ViewMinimum;

			if (type == ScrollType.First)
			{
				ViewMinimum = 0;
				ViewMaximum = size;
			}
		}
	}

	/// <summary>The labels of an axis.</summary>
	public class LabelStyle
	{
		/// <summary>The font.</summary>
		public Font Font { get; set; }
		/// <summary>Whether end labels show.</summary>
		public bool IsEndLabelVisible { get; set; }
		/// <summary>The format.</summary>
		public string Format { get; set; }
		/// <summary>Whether labels show.</summary>
		public bool Enabled { get; set; } = true;
	}

	/// <summary>Grid lines of an axis.</summary>
	public class Grid
	{
		/// <summary>The colour.</summary>
		public Color LineColor { get; set; }
		/// <summary>The width.</summary>
		public int LineWidth { get; set; }
		/// <summary>The unit of the interval.</summary>
		public DateTimeIntervalType IntervalType { get; set; }
		/// <summary>The interval.</summary>
		public double Interval { get; set; }
		/// <summary>Whether the lines show.</summary>
		public bool Enabled { get; set; }
	}

	/// <summary>Tick marks of an axis.</summary>
	public class TickMark : Grid
	{
	}

	/// <summary>An axis.</summary>
	public class Axis
	{
		/// <summary>Whether labels fit themselves.</summary>
		public bool IsLabelAutoFit { get; set; }
		/// <summary>The interval.</summary>
		public double Interval { get; set; }
		/// <summary>The largest value.</summary>
		public double Maximum { get; set; } = double.NaN;
		/// <summary>The smallest value.</summary>
		public double Minimum { get; set; } = double.NaN;
		/// <summary>The unit of the interval.</summary>
		public DateTimeIntervalType IntervalType { get; set; }
		/// <summary>How intervals are chosen.</summary>
		public IntervalAutoMode IntervalAutoMode { get; set; }
		/// <summary>Whether the axis shows.</summary>
		public AxisEnabled Enabled { get; set; }
		/// <summary>The line colour.</summary>
		public Color LineColor { get; set; }
		/// <summary>Whether the scale starts at zero.</summary>
		public bool IsStartedFromZero { get; set; }
		/// <summary>The scroll bar.</summary>
		public AxisScrollBar ScrollBar { get; } = new();
		/// <summary>The visible range.</summary>
		public AxisScaleView ScaleView { get; } = new();
		/// <summary>The labels.</summary>
		public LabelStyle LabelStyle { get; } = new();
		/// <summary>The major grid.</summary>
		public Grid MajorGrid { get; } = new();
		/// <summary>The minor grid.</summary>
		public Grid MinorGrid { get; } = new();
		/// <summary>The major tick marks.</summary>
		public TickMark MajorTickMark { get; } = new();
	}

	/// <summary>The cursor of an area.</summary>
	public class Cursor
	{
		/// <summary>Whether it scrolls the view.</summary>
		public bool AutoScroll { get; set; }
		/// <summary>Whether the user moves it.</summary>
		public bool IsUserEnabled { get; set; }
		/// <summary>Whether the user selects ranges.</summary>
		public bool IsUserSelectionEnabled { get; set; }
		/// <summary>The line colour.</summary>
		public Color LineColor { get; set; }
		/// <summary>The selection colour.</summary>
		public Color SelectionColor { get; set; }
		/// <summary>The step.</summary>
		public double Interval { get; set; }
	}

	/// <summary>A position in percent of the chart.</summary>
	public class ElementPosition
	{
		/// <summary>Whether it is chosen automatically.</summary>
		public bool Auto { get; set; } = true;
		/// <summary>Left.</summary>
		public float X { get; set; }
		/// <summary>Top.</summary>
		public float Y { get; set; }
		/// <summary>Width.</summary>
		public float Width { get; set; }
		/// <summary>Height.</summary>
		public float Height { get; set; }
		/// <summary>Bottom.</summary>
		public float Bottom => Y + Height;
	}

	/// <summary>A plot area.</summary>
	public class ChartArea : ChartNamedElement
	{
		/// <summary>Creates the area.</summary>
		public ChartArea(string name) : base(name) { }

		/// <summary>The x axis.</summary>
		public Axis AxisX { get; } = new();
		/// <summary>The y axis.</summary>
		public Axis AxisY { get; } = new();
		/// <summary>The second y axis.</summary>
		public Axis AxisY2 { get; } = new();
		/// <summary>The background.</summary>
		public Color BackColor { get; set; }
		/// <summary>The second gradient colour.</summary>
		public Color BackSecondaryColor { get; set; }
		/// <summary>The gradient.</summary>
		public GradientStyle BackGradientStyle { get; set; }
		/// <summary>The border colour.</summary>
		public Color BorderColor { get; set; }
		/// <summary>The border style.</summary>
		public ChartDashStyle BorderDashStyle { get; set; }
		/// <summary>The shadow colour.</summary>
		public Color ShadowColor { get; set; }
		/// <summary>The cursor.</summary>
		public Cursor CursorX { get; } = new();
		/// <summary>The position in the chart.</summary>
		public ElementPosition Position { get; } = new();
		/// <summary>The plot's position in the area.</summary>
		public ElementPosition InnerPlotPosition { get; } = new();
		/// <summary>The area aligned with.</summary>
		public string AlignWithChartArea { get; set; }
		/// <summary>What is aligned.</summary>
		public AreaAlignmentStyles AlignmentStyle { get; set; }
		/// <summary>The direction of alignment.</summary>
		public AreaAlignmentOrientations AlignmentOrientation { get; set; }

		/// <summary>Recomputes the axis scales: an unset limit takes the set one's value.</summary>
		public void RecalculateAxesScale()
		{
			foreach (var axis in new[] { AxisX, AxisY, AxisY2 })
			{
				if (double.IsNaN(axis.Minimum))
					axis.Minimum = double.IsNaN(axis.Maximum) ? 0 : axis.Maximum;
				if (double.IsNaN(axis.Maximum))
					axis.Maximum = axis.Minimum;
			}
		}
	}

	/// <summary>The series of a chart; updates may be held back.</summary>
	public class SeriesCollection : Collection<Series>
	{
		private int _suspended;

		/// <summary>Whether updates are held back.</summary>
		public bool IsSuspended => _suspended > 0;

		/// <summary>Holds updates back.</summary>
		public void SuspendUpdates() => _suspended++;

		/// <summary>Lets updates through again.</summary>
		public void ResumeUpdates() => _suspended = Math.Max(0, _suspended - 1);

		/// <summary>Marks the series for redrawing.</summary>
		public void Invalidate()
		{
		}
	}

	/// <summary>Arguments of a view change.</summary>
	public class ViewEventArgs : EventArgs
	{
	}

	/// <summary>Arguments of a scroll bar click.</summary>
	public class ScrollBarEventArgs : EventArgs
	{
	}

	/// <summary>A chart control.</summary>
	public class Chart : Control
	{
		/// <summary>The palette.</summary>
		public ChartColorPalette Palette { get; set; }
		/// <summary>The second gradient colour.</summary>
		public Color BackSecondaryColor { get; set; }
		/// <summary>The gradient.</summary>
		public GradientStyle BackGradientStyle { get; set; }
		/// <summary>The legends.</summary>
		public Collection<Legend> Legends { get; } = new();
		/// <summary>The series.</summary>
		public SeriesCollection Series { get; } = new();
		/// <summary>The areas.</summary>
		public Collection<ChartArea> ChartAreas { get; } = new();

		/// <summary>Raised when an axis view changes.</summary>
		public event EventHandler<ViewEventArgs> AxisViewChanged;

		/// <summary>Raised when an axis scroll bar is clicked.</summary>
		public event EventHandler<ScrollBarEventArgs> AxisScrollBarClicked;
	}
}
