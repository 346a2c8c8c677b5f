namespace StockSharp.Xaml.Charting
{
	using System;
	using System.Collections.Generic;

	using Ecng.Serialization;

	using StockSharp.Algo.Indicators;

	/// <summary>
	/// Draws a value of an indicator at a position.
	/// </summary>
	public delegate void DrawHandler(IIndicator indicator, int index, double value);

	/// <summary>
	/// The base of indicator painters.
	/// </summary>
	public abstract class BaseChartIndicatorPainter : IPersistable
	{
		/// <summary>The elements the painter draws, per indicator.</summary>
		public IDictionary<IIndicator, ChartIndicatorElement> IndicatorSeries { get; } = new Dictionary<IIndicator, ChartIndicatorElement>();

		/// <summary>The element of the painted indicator.</summary>
		public ChartIndicatorElement BaseElement { get; set; }

		/// <summary>Makes the elements drawn in the area.</summary>
		public virtual IDictionary<IIndicator, ChartIndicatorElement> Init(string areaName, bool isIndexed) => IndicatorSeries;

		/// <summary>Draws the value through the handler; the numbers drawn.</summary>
		public virtual IEnumerable<decimal> ProcessValues(DateTime time, ChartIndicatorValue value, DrawHandler draw) => Array.Empty<decimal>();

		/// <inheritdoc />
		public virtual void Load(SettingsStorage storage)
		{
		}

		/// <inheritdoc />
		public virtual void Save(SettingsStorage storage)
		{
		}
	}

	/// <summary>
	/// The base of painters of one indicator type.
	/// </summary>
	public abstract class BaseChartIndicatorPainter<T> : BaseChartIndicatorPainter
		where T : IIndicator
	{
	}
}
