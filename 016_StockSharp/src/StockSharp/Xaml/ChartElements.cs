namespace StockSharp.Xaml
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Threading;
	using System.Windows.Media;

	using Ecng.Collections;
	using Ecng.Serialization;

	using StockSharp.Algo.Indicators;

	using Native = System.Windows.Forms.DataVisualization.Charting;

	/// <summary>
	/// A chart.
	/// </summary>
	public interface IChart
	{
	}

	/// <summary>
	/// An element drawn in a chart area.
	/// </summary>
	public interface IChartElement
	{
	}

	/// <summary>
	/// How an indicator is drawn.
	/// </summary>
	public enum ChartIndicatorDrawStyles
	{
		/// <summary>A line.</summary>
		Line,

		/// <summary>Bars.</summary>
		Histogram,
	}

	/// <summary>
	/// Draws an indicator its own way.
	/// </summary>
	public interface IChartIndicatorPainter
	{
		/// <summary>Makes the series of the indicator in the area.</summary>
		IEnumerable<KeyValuePair<IIndicator, Native.Series>> Init(string areaName, bool isIndexed);

		/// <summary>Draws the values at the time; the numbers drawn.</summary>
		IEnumerable<decimal> ProcessValues(DateTime time, IDictionary<IIndicator, IIndicatorValue> values);
	}

	/// <summary>
	/// The candles of a chart area.
	/// </summary>
	public class ChartCandleElement : IChartElement
	{
		/// <summary>The body colour of rising candles.</summary>
		public Color UpBodyColor { get; set; } = Colors.Green;

		/// <summary>The body colour of falling candles.</summary>
		public Color DownBodyColor { get; set; } = Colors.Red;
	}

	/// <summary>
	/// Own trades on a chart.
	/// </summary>
	public class ChartTradeElement : IChartElement
	{
		/// <summary>The colour of buys.</summary>
		public Color BuyColor { get; set; } = Colors.Green;

		/// <summary>The colour of sells.</summary>
		public Color SellColor { get; set; } = Colors.Red;
	}

	/// <summary>
	/// Own orders on a chart.
	/// </summary>
	public class ChartOrderElement : IChartElement
	{
		/// <summary>The colour of buys.</summary>
		public Color BuyColor { get; set; } = Colors.Green;

		/// <summary>The colour of sells.</summary>
		public Color SellColor { get; set; } = Colors.Red;
	}

	/// <summary>
	/// An indicator on a chart.
	/// </summary>
	public class ChartIndicatorElement : IChartElement
	{
		/// <summary>The indicator.</summary>
		public IIndicator Indicator { get; set; }

		/// <summary>The painter, none for the default lines.</summary>
		public IChartIndicatorPainter IndicatorPainter { get; set; }

		/// <summary>Whether a legend is shown.</summary>
		public bool IsLegend { get; set; }

		/// <summary>The title.</summary>
		public string Title { get; set; }

		/// <summary>The colour.</summary>
		public Color Color { get; set; } = Colors.Blue;

		/// <summary>How it is drawn.</summary>
		public ChartIndicatorDrawStyles DrawStyle { get; set; }

		/// <summary>The line width.</summary>
		public int StrokeThickness { get; set; } = 1;
	}

	/// <summary>
	/// An indicator's value to draw.
	/// </summary>
	public class ChartIndicatorValue
	{
		/// <summary>Creates the value.</summary>
		public ChartIndicatorValue(IIndicator indicator, IIndicatorValue value)
		{
			Indicator = indicator ?? throw new ArgumentNullException(nameof(indicator));
			Value = value;
			IsFormed = indicator.IsFormed;
		}

		/// <summary>The indicator.</summary>
		public IIndicator Indicator { get; }

		/// <summary>The value.</summary>
		public IIndicatorValue Value { get; }

		/// <summary>Whether the indicator was formed.</summary>
		public bool IsFormed { get; }

		/// <summary>The plain values: the inner values of a complex value (recursively), else the value itself.</summary>
		public IEnumerable<KeyValuePair<IIndicator, IIndicatorValue>> GetSimpleValues()
		{
			static IEnumerable<KeyValuePair<IIndicator, IIndicatorValue>> Flatten(IIndicator indicator, IIndicatorValue value)
				=> value is ComplexIndicatorValue complex
					? complex.InnerValues.SelectMany(p => Flatten(p.Key, p.Value))
					: new[] { new KeyValuePair<IIndicator, IIndicatorValue>(indicator, value) };

			return Flatten(Indicator, Value);
		}
	}

	/// <summary>
	/// An area of a chart with its elements.
	/// </summary>
	public class ChartArea : INotifyPropertyChanged, IPersistable
	{
		private bool _axisValuesPosition;
		private float _height = 100;
		private bool _isAligned = true;

		/// <summary>The elements.</summary>
		public INotifyList<IChartElement> Elements { get; } = new NotifyList<IChartElement>();

		/// <summary>Whether the values are shown on the right axis.</summary>
		public bool AxisValuesPosition
		{
			get => _axisValuesPosition;
			set => Set(ref _axisValuesPosition, value, nameof(AxisValuesPosition));
		}

		/// <summary>The height, relative to the other areas.</summary>
		public float Height
		{
			get => _height;
			set => Set(ref _height, value, nameof(Height));
		}

		/// <summary>Whether the area's X axis is aligned with the first area's.</summary>
		public bool IsAligned
		{
			get => _isAligned;
			set => Set(ref _isAligned, value, nameof(IsAligned));
		}

		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		private void Set<T>(ref T field, T value, string name)
		{
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <inheritdoc />
		public void Load(SettingsStorage storage)
		{
			AxisValuesPosition = storage.GetValue(nameof(AxisValuesPosition), AxisValuesPosition);
			Height = storage.GetValue(nameof(Height), Height);
			IsAligned = storage.GetValue(nameof(IsAligned), IsAligned);
		}

		/// <inheritdoc />
		public void Save(SettingsStorage storage)
		{
			storage
				.SetValue(nameof(AxisValuesPosition), AxisValuesPosition)
				.SetValue(nameof(Height), Height)
				.SetValue(nameof(IsAligned), IsAligned);
		}
	}

	/// <summary>
	/// The native chart with series kept per area.
	/// </summary>
	public class MsChartEx : Native.Chart
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MsChartEx"/>.
		/// </summary>
		public MsChartEx()
		{
			SizeChanged += (s, e) => AreaSizeChanged?.Invoke();
		}

		/// <summary>Raised when the areas change size.</summary>
		public event Action AreaSizeChanged;

		/// <summary>Adds the series to the area.</summary>
		public void AddSeries(Native.ChartArea area, Native.Series series)
		{
			series.ChartArea = area.Name;
			Series.Add(series);
		}

		/// <summary>Removes the series from the chart.</summary>
		public void RemoveSeries(Native.ChartArea area, Native.Series series) => Series.Remove(series);

		/// <summary>Removes the points of the series.</summary>
		public void ClearPoints(Native.Series series) => series.Points.Clear();

		/// <summary>The series of the area.</summary>
		public IEnumerable<Native.Series> GetSeries(Native.ChartArea area) => Series.Where(s => s.ChartArea == area.Name).ToArray();

		/// <summary>The pixels as a percent of the chart's height.</summary>
		public float ToRelativeY(int pixels) => Height == 0 ? 0 : pixels * 100f / Height;
	}

	/// <summary>
	/// Chart helpers.
	/// </summary>
	public static class ChartHelper
	{
		private static int _seriesId;

		/// <summary>A name not given before, starting with the prefix.</summary>
		public static string SeriesName(string prefix) => prefix + Interlocked.Increment(ref _seriesId);

		/// <summary>The time as the OLE date the native chart's time axis uses.</summary>
		public static double ToChartTime(this DateTime time) => time.ToOADate();

		/// <summary>The colour saved in the settings.</summary>
		public static Color ToColor(this SettingsStorage storage)
		{
			if (storage == null)
				throw new ArgumentNullException(nameof(storage));

			return Color.FromArgb(storage.GetValue<byte>("A"), storage.GetValue<byte>("R"), storage.GetValue<byte>("G"), storage.GetValue<byte>("B"));
		}

		/// <summary>The colour as settings.</summary>
		public static SettingsStorage ToStorage(this Color color)
			=> new SettingsStorage().SetValue("A", color.A).SetValue("R", color.R).SetValue("G", color.G).SetValue("B", color.B);
	}
}
