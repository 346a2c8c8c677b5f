namespace StockSharp.Xaml.Charting.IndicatorPainters
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Media;

	using Ecng.Serialization;
	using StockSharp.Algo.Candles;
	using StockSharp.Algo.Indicators;
	using StockSharp.Algo.Indicators.Misc;
	
	/// <summary>
	/// График отрисовки индикатора <see cref="VolumeIndicator"/>.
	/// </summary>
	public class VolumePainter : BaseChartIndicatorPainter<VolumeIndicator>
	{
		/// <summary>
		/// Two separate indicators serve as the keys of the two histogram series.
		/// </summary>
		private readonly VolumeIndicator _up = new VolumeIndicator();
		private readonly VolumeIndicator _down = new VolumeIndicator();

		private Color _upColor = Colors.Green;

		/// <summary>
		/// Цвет для возрастающей возрастающей свечи.
		/// </summary>
		[Description("Цвет для возрастающей возрастающей свечи.")]
		[DisplayName("Цвет Up")]
		public Color UpColor
		{
			get { return _upColor; }
			set { _upColor = value; }
		}

		private Color _downColor = Colors.Red;

		/// <summary>
		/// Цвет для убывающей возрастающей свечи.
		/// </summary>
		[Description("Цвет для убывающей возрастающей свечи.")]
		[DisplayName("Цвет Down")]
		public Color DownColor
		{
			get { return _downColor; }
			set { _downColor = value; }
		}

		/// <summary>
		/// Инициировать индикатор.
		/// </summary>
		/// <param name="areaName">Название области (с осями), к которой необходимо привязать индикатор.</param>
		/// <param name="isIndexed">Является ли ось <see cref="ChartIndicatorElement.Axis"/> численной.</param>
		public override IDictionary<IIndicator, ChartIndicatorElement> Init(string areaName, bool isIndexed)
		{
			// Clearing first lets Init run more than once, since Add on a dictionary throws when
			// the same indicator key is already present.
			IndicatorSeries.Clear();
			IndicatorSeries.Add(_up, new ChartIndicatorElement
			{
				Indicator = _up,
				DrawStyle = ChartIndicatorDrawStyles.Histogram,
				Color = UpColor,
				StrokeThickness = BaseElement.StrokeThickness
			});
			IndicatorSeries.Add(_down, new ChartIndicatorElement
			{
				Indicator = _down,
				DrawStyle = ChartIndicatorDrawStyles.Histogram,
				Color = DownColor,
				StrokeThickness = BaseElement.StrokeThickness
			});

			return IndicatorSeries;
		}

		/// <summary>
		/// Обработать значения входных индикаторов индикатора <see cref="BaseChartIndicatorPainter.Indicator"/>.
		/// </summary>
		/// <param name="time">Время, в которое был обработан индикатор.</param>
		/// <param name="value">Значения, вычисленные входными индикаторами.</param>
		/// <param name="draw">Метод отрисовки оригинального индикатора.</param>
		/// <returns>Значения, возвращенные оригинальным индикатора.</returns>
		public override IEnumerable<decimal> ProcessValues(DateTime time, ChartIndicatorValue value, DrawHandler draw)
		{
			var retVal = new List<decimal>();

			var values = value.GetSimpleValues();

			foreach (var pair in values)
			{
				var candle = pair.Value.GetValue<Candle>();
				var vol = pair.Value.GetValue<decimal>();

				// Any result other than true goes to the down series.
				if (candle.IsWhiteOrBlack() == true)
				{
					// Each time point gets a value in both series; NaN leaves a gap in the other
					// series, so only one bar shows per candle.
					draw(_up, 0, (double)vol);
					draw(_down, 0, double.NaN);
				}
				else
				{
					draw(_up, 0, double.NaN);
					draw(_down, 0, (double)vol);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Загрузить настройки.
		/// </summary>
		/// <param name="storage">Хранилище настроек.</param>
		public override void Load(SettingsStorage storage)
		{
			// These keys must match the ones written in Save; both are read without a default.
			UpColor = storage.GetValue<SettingsStorage>("UpColor").ToColor();
			DownColor = storage.GetValue<SettingsStorage>("DownColor").ToColor();
		}

		/// <summary>
		/// Сохранить настройки.
		/// </summary>
		/// <param name="storage">Хранилище настроек.</param>
		public override void Save(SettingsStorage storage)
		{
			storage.SetValue("UpColor", UpColor.ToStorage());
			storage.SetValue("DownColor", DownColor.ToStorage());
		}
	}
}
