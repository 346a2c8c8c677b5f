/*
 * Renders candles, indicator values, own trades and orders on a WinForms chart hosted in a WPF
 * control, with each logical ChartArea backed by one native chart area. ChartAreaCollection
 * creates an AreaInfo for each added area, lays the native areas out vertically and aligns their X
 * axes. Incoming values go from Chart.ProcessValues through the collection, which suspends chart
 * redraws, to every AreaInfo; each area handles only the elements it holds and turns them into
 * data points. While points are added, each area tracks a running Y minimum and maximum and uses
 * it to rescale its Y axis. Resize, scroll and zoom events redo that rescale, and Reset clears
 * points without removing series.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xaml;

using Ecng.Collections;
using Ecng.Common;
using Ecng.ComponentModel;
using Ecng.Serialization;

using StockSharp.Algo.Candles;
using StockSharp.Algo.Indicators;
using StockSharp.Algo.Strategies;
using StockSharp.BusinessEntities;

using Wintellect.PowerCollections;

namespace StockSharp.Xaml
{
	using Ecng.Xaml;

	/// <summary>
	/// Control for display charting.
	/// </summary>
	public partial class Chart : UserControl, IChart, IPersistable
	{
		#region AreaInfo

		/// <summary>
		/// Binds one logical ChartArea to its native chart area and owns the native series created
		/// for each chart element in it. It subscribes to the area's element list, so adding or
		/// removing an element adds or removes the matching series, and it keeps the running Y
		/// range used to scale the axis.
		/// </summary>
		private sealed class AreaInfo
		{
			public readonly System.Windows.Forms.DataVisualization.Charting.ChartArea NativeArea;

			private readonly ChartArea _area;
			private readonly Chart _chart;
			/// <summary>
			/// Per indicator element, a map from each leaf indicator to its series, plus the legend
			/// (null when the element has no legend).
			/// </summary>
			private readonly Dictionary<ChartIndicatorElement, Tuple<IDictionary<IIndicator, Series>, Legend>> _indicatorSeries = new Dictionary<ChartIndicatorElement, Tuple<IDictionary<IIndicator, Series>, Legend>>();
			/// <summary>
			/// First is the candle series; Second is the last candle point added, so that a later
			/// candle with the same time updates it instead of appending.
			/// </summary>
			private readonly Dictionary<ChartCandleElement, RefPair<Series, DataPoint>> _candlesSeries = new Dictionary<ChartCandleElement, RefPair<Series, DataPoint>>();
			private readonly Dictionary<ChartTradeElement, Tuple<Series, Series>> _tradeSeries = new Dictionary<ChartTradeElement, Tuple<Series, Series>>();
			private readonly Dictionary<ChartOrderElement, Tuple<Series, Series>> _orderSeries = new Dictionary<ChartOrderElement, Tuple<Series, Series>>();
			/// <summary>
			/// Elements currently placed in this area; ProcessValues and Reset use it to skip
			/// elements that belong to other areas.
			/// </summary>
			private readonly CachedSynchronizedSet<IChartElement> _elements = new CachedSynchronizedSet<IChartElement>();

			/// <summary>
			/// Running extremes of all drawn values since the last Reset; null until the first
			/// value arrives.
			/// </summary>
			private double? _minY;
			private double? _maxY;

			public AreaInfo(ChartArea area, System.Windows.Forms.DataVisualization.Charting.ChartArea nativeArea, Chart chart)
			{
				if (area == null) throw new ArgumentNullException(nameof(area));
				if (nativeArea == null) throw new ArgumentNullException(nameof(nativeArea));
				if (chart == null) throw new ArgumentNullException(nameof(chart));

				// Subscribing before the ForEach below means elements added later are handled by
				// the same path as elements already present.
				area.Elements.Added += AddSeries;
				area.Elements.Removing += RemoveSeries;
				area.Elements.Clearing += () => area.Elements.ForEach(RemoveSeries);

				_area = area;
				NativeArea = nativeArea;
				_chart = chart;

				area.Elements.ForEach(AddSeries);
			}

			/// <summary>
			/// Builds series for one indicator and stores them in seriesDict keyed by indicator. A
			/// painter, when present, supplies its own series; otherwise a complex indicator is
			/// split into its inner indicators and each leaf gets one line series, so a complex
			/// indicator with inner indicators A and B yields two entries, A and B.
			/// </summary>
			private void AddSeries(IDictionary<IIndicator, Series> seriesDict, IIndicator indicator, ChartIndicatorElement elem)
			{
				if (elem.IndicatorPainter != null)
				{
					var seriesPair = elem.IndicatorPainter.Init(NativeArea.Name, _chart.IsIndexed);

					foreach (var pair in seriesPair)
					{
						seriesDict.Add(pair);
						_chart.MsChart.AddSeries(NativeArea, pair.Value);
					}
				}
				else
				{
					var complex = indicator as IComplexIndicator;

					if (complex != null)
					{
						foreach (var innerIndicator in complex.InnerIndicators)
						{
							AddSeries(seriesDict, innerIndicator, elem);
						}
					}
					else
					{
						var series = new Series(ChartHelper.SeriesName("Indicator"))
						{
							ChartArea = NativeArea.Name,
							ChartType = SeriesChartType.Line,
							XValueType = ChartValueType.DateTime,
							IsXValueIndexed = _chart.IsIndexed,
							BorderWidth = 2,
							LabelFormat = "{0:#,##0.00}",
						};
						seriesDict.Add(indicator, series);
						_chart.MsChart.AddSeries(NativeArea, series);
					}
				}
			}

			/// <summary>
			/// Registers the element and creates its native series by element type: indicator
			/// series plus an optional legend, one candlestick series, or a buy and a sell point
			/// series for trades or orders. Any other element type throws after the element has
			/// already been added to _elements.
			/// </summary>
			private void AddSeries(IChartElement elem)
			{
				_elements.Add(elem);

				var indicatorElem = elem as ChartIndicatorElement;

				if (indicatorElem != null)
				{
					var indicatorDict = new Dictionary<IIndicator, Series>();

					AddSeries(indicatorDict, indicatorElem.Indicator, indicatorElem);
					
					Legend legend = null;

					if (indicatorElem.IsLegend)
					{
						legend = new Legend(ChartHelper.SeriesName("Legeng"))
						{
							BackColor = Color.FromArgb(64, 165, 191, 228),
							BackSecondaryColor = Color.White,
							BackGradientStyle = GradientStyle.TopBottom,
							BorderColor = Color.FromArgb(64, 64, 64, 64),
							BorderDashStyle = ChartDashStyle.Solid,
							ShadowColor = Color.Transparent,
							DockedToChartArea = NativeArea.Name,
						};

						_chart.MsChart.Legends.Add(legend);

						// The legend text is set only on the first series in the dictionary, so
						// the title shows once per indicator element and not once per inner
						// indicator.
						indicatorDict.First().Value.LegendText = indicatorElem.Title;
					}

					_indicatorSeries.Add(indicatorElem, Tuple.Create((IDictionary<IIndicator, Series>)indicatorDict, legend));
				}
				else
				{
					var candleElem = elem as ChartCandleElement;

					if (candleElem != null)
					{
						var series = new Series(ChartHelper.SeriesName("Candles"))
						{
							ChartArea = NativeArea.Name,
							ChartType = SeriesChartType.Candlestick,
							XValueType = ChartValueType.DateTime,
							IsXValueIndexed = _chart.IsIndexed,
						};

						_candlesSeries.Add(candleElem, new RefPair<Series, DataPoint> { First = series });

						_chart.MsChart.AddSeries(NativeArea, series);
					}
					else
					{
						var tradeElem = elem as ChartTradeElement;

						if (tradeElem != null)
						{
							// Trade and order series are never X-indexed, whatever IsIndexed says,
							// so their points sit at their real times.
							var buy = new Series(ChartHelper.SeriesName("TradesBuy"))
							{
								ChartArea = NativeArea.Name,
								ChartType = SeriesChartType.Point,
								XValueType = ChartValueType.DateTime,
								IsXValueIndexed = false,
								BorderWidth = 2,
								MarkerStyle = MarkerStyle.Circle,
								MarkerSize = 5,
								MarkerColor = XamlNativeHelper.ToWin(tradeElem.BuyColor),
								LabelFormat = "{0:#,##0.00}",
							};

							var sell = new Series(ChartHelper.SeriesName("TradesSell"))
							{
								ChartArea = NativeArea.Name,
								ChartType = SeriesChartType.Point,
								XValueType = ChartValueType.DateTime,
								IsXValueIndexed = false,
								BorderWidth = 2,
								MarkerStyle = MarkerStyle.Circle,
								MarkerSize = 5,
								MarkerColor = XamlNativeHelper.ToWin(tradeElem.SellColor),
								LabelFormat = "{0:#,##0.00}",
							};

							_tradeSeries.Add(tradeElem, Tuple.Create(buy, sell));

							_chart.MsChart.AddSeries(NativeArea, buy);
							_chart.MsChart.AddSeries(NativeArea, sell);
						}
						else
						{
							var orderElem = elem as ChartOrderElement;

							if (orderElem != null)
							{
								var buy = new Series(ChartHelper.SeriesName("OrdersBuy"))
								{
									ChartArea = NativeArea.Name,
									ChartType = SeriesChartType.Point,
									XValueType = ChartValueType.DateTime,
									IsXValueIndexed = false,
									BorderWidth = 5,
									MarkerStyle = MarkerStyle.Diamond,
									MarkerSize = 10,
									MarkerColor = System.Drawing.Color.White,
									MarkerBorderColor = XamlNativeHelper.ToWin(orderElem.BuyColor),
									LabelFormat = "{0:#,##0.00}",
								};

								var sell = new Series(ChartHelper.SeriesName("OrdersSell"))
								{
									ChartArea = NativeArea.Name,
									ChartType = SeriesChartType.Point,
									XValueType = ChartValueType.DateTime,
									IsXValueIndexed = false,
									BorderWidth = 5,
									MarkerStyle = MarkerStyle.Diamond,
									MarkerSize = 10,
									MarkerColor = System.Drawing.Color.White,
									MarkerBorderColor = XamlNativeHelper.ToWin(orderElem.SellColor),
									LabelFormat = "{0:#,##0.00}",
								};

								_orderSeries.Add(orderElem, Tuple.Create(buy, sell));

								_chart.MsChart.AddSeries(NativeArea, buy);
								_chart.MsChart.AddSeries(NativeArea, sell);
							}
							else
								throw new ArgumentException("Неизвестный элемент графика {0}.".Put(elem));
						}
					}
				}
			}

			/// <summary>
			/// Removes the element's native series and drops the bookkeeping for it. Lookups use
			/// the dictionary indexer, so an element with no entry throws, and the finally block
			/// still removes it from _elements.
			/// </summary>
			private void RemoveSeries(IChartElement elem)
			{
				try
				{
					var indicatorElem = elem as ChartIndicatorElement;

					if (indicatorElem != null)
					{
						var pair = _indicatorSeries[indicatorElem];

						pair.Item1.Values.ForEach(s => _chart.MsChart.RemoveSeries(NativeArea, s));
						_indicatorSeries.Remove(indicatorElem);

						if (indicatorElem.IsLegend)
						{
							_chart.MsChart.Legends.Remove(pair.Item2);
						}

						return;
					}

					var candleElem = elem as ChartCandleElement;

					if (candleElem != null)
					{
						_chart.MsChart.RemoveSeries(NativeArea, _candlesSeries[candleElem].First);
						_candlesSeries.Remove(candleElem);

						return;
					}

					var tradeElem = elem as ChartTradeElement;

					if (tradeElem != null)
					{
						_chart.MsChart.RemoveSeries(NativeArea, _tradeSeries[tradeElem].Item1);
						_chart.MsChart.RemoveSeries(NativeArea, _tradeSeries[tradeElem].Item2);
						_tradeSeries.Remove(tradeElem);

						return;
					}

					var orderElem = elem as ChartOrderElement;

					if (orderElem != null)
					{
						_chart.MsChart.RemoveSeries(NativeArea, _orderSeries[orderElem].Item1);
						_chart.MsChart.RemoveSeries(NativeArea, _orderSeries[orderElem].Item2);
						_orderSeries.Remove(orderElem);

						return;
					}

					throw new ArgumentException("Неизвестный элемент графика {0}.".Put(elem));
				}
				finally
				{
					// Once no candle, indicator or trade series remain, the X axis interval goes
					// back to 1, the value a new native area starts with.
					if (!_candlesSeries.Any() && !_indicatorSeries.Any() && !_tradeSeries.Any())
						NativeArea.AxisX.Interval = 1;

					_elements.Remove(elem);
				}
			}

			/// <summary>
			/// Adds one point per leaf indicator value at x and returns the values of the points
			/// that are not empty, for the Y range. Nested complex values are walked recursively.
			/// When isFormed is false the points are added as empty, so the time slot is filled but
			/// the value does not widen the axis.
			/// </summary>
			private IEnumerable<decimal> DrawIndicatorValues(ChartIndicatorElement elem, bool isFormed, double x, IDictionary<IIndicator, IIndicatorValue> innerValues)
			{
				var minMax = new List<decimal>();
				var indicatorSeries = _indicatorSeries[elem].Item1;

				foreach (var pair in innerValues)
				{
					var complex = pair.Value as ComplexIndicatorValue;

					if (complex != null)
						minMax.AddRange(DrawIndicatorValues(elem, isFormed, x, complex.InnerValues));
					else
					{
						var value = pair.Value.GetValue<decimal>();
						var point = new DataPoint
						{
							XValue = x,
							YValues = new[] { (double)value },
							IsEmpty = !isFormed,
							Color = XamlNativeHelper.ToWin(elem.Color),
						};

						indicatorSeries[pair.Key].Points.Add(point);

						if (!point.IsEmpty)
							minMax.Add(value);
					}
				}

				return minMax;
			}

			/// <summary>
			/// Turns a batch of time-keyed element values into points. Values for elements outside
			/// this area are skipped, because the collection sends the full batch to every area. A
			/// null value adds an empty placeholder point at that time. After the batch, the Y axis
			/// is rescaled and, if auto-scroll is on, the view scrolls to the last point.
			/// </summary>
			public void ProcessValues(IDictionary<DateTime, IDictionary<IChartElement, object>> values)
			{
				foreach (var pair in values)
				{
					var time = pair.Key;

					foreach (var pair2 in pair.Value)
					{
						var elem = pair2.Key;

						if (!_elements.Contains(elem))
							continue;

						var chartTime = ChartHelper.ToChartTime(time);

						var indicatorElem = elem as ChartIndicatorElement;

						if (indicatorElem != null)
						{
							var allSeries = _indicatorSeries[indicatorElem].Item1;
							var firstSeries = allSeries.First().Value;

							DataPoint existingPoint = null;

							// Only the first series is searched for an existing point at this
							// time. If one is found, points at that time are removed from every
							// series of the element, so resending a time replaces the earlier
							// values instead of duplicating them.
							if (firstSeries.Points.Count > 0)
								existingPoint = firstSeries.Points.FindByValue(chartTime, "X");

							if (existingPoint != null)
							{
								foreach (var prevSeriesPair in allSeries)
								{
									prevSeriesPair.Value.Points.RemoveWhere(point => point.XValue == chartTime);
								}
							}

							if (pair2.Value != null)
							{
								var indicValue = (ChartIndicatorValue)pair2.Value;
								var complexValue = indicValue.Value as ComplexIndicatorValue;
								var innerValues = (complexValue == null) ? new Dictionary<IIndicator, IIndicatorValue>
								{
									{ indicatorElem.Indicator, indicValue.Value }
								} : complexValue.InnerValues;

								// A painter returns its own list of values for the Y range;
								// otherwise DrawIndicatorValues adds the points and returns the
								// formed values.
								var minMax = indicatorElem.IndicatorPainter != null ? indicatorElem.IndicatorPainter.ProcessValues(time, innerValues) : DrawIndicatorValues(indicatorElem, indicValue.IsFormed, chartTime, innerValues);

								foreach (var value in minMax)
								{
									UpdateMinMax(value);
								}
							}
							else
							{
								foreach (var prevSeriesPair in allSeries)
								{
									prevSeriesPair.Value.Points.Add(new DataPoint
									{
										XValue = chartTime,
										YValues = new[] { double.NaN },
										IsEmpty = true,
									});
								}
							}
						}
						else
						{
							var candleElem = elem as ChartCandleElement;

							if (candleElem != null)
							{
								var candle = (Candle)pair2.Value;

								var series = _candlesSeries[candleElem];

								// A null candle still adds an empty point with four zero Y values,
								// keeping the time slot in the series.
								if (candle == null)
								{
									var point = new DataPoint(chartTime, new double[4])
									{
										IsEmpty = true
									};

									series.First.Points.Add(point);
								}
								else
								{
									// A candle whose time differs from the last added point starts
									// a new point. A repeat of the same time, such as an
									// unfinished candle being updated, rewrites the last point's
									// low, high, open and close in place.
									if (series.Second == null || series.Second.XValue != chartTime)
									{
										var point = new DataPoint(chartTime, new[] { (double)candle.LowPrice, (double)candle.HighPrice, (double)candle.OpenPrice, (double)candle.ClosePrice });
										point.BorderColor = System.Drawing.Color.DarkSlateGray;
										point.ToolTip =
											"{0}{6}O = {1}{6}H = {2}{6}L = {3}{6}C = {4}{6}V = {5}".Put(candle.OpenTime, candle.OpenPrice, candle.HighPrice, candle.LowPrice,
													candle.ClosePrice, candle.TotalVolume, Environment.NewLine);
										point.Color = XamlNativeHelper.ToWin(candleElem.UpBodyColor);
										point.BackSecondaryColor = XamlNativeHelper.ToWin(candleElem.DownBodyColor);
										series.First.Points.Add(point);
										series.Second = point;
									}
									else
									{
										series.Second.SetValueY((double)candle.LowPrice, (double)candle.HighPrice, (double)candle.OpenPrice, (double)candle.ClosePrice);
									}

									// Only low and high feed the Y range, since open and close
									// always lie between them.
									UpdateMinMax(candle.LowPrice);
									UpdateMinMax(candle.HighPrice);
								}
							}
							else
							{
								var tradeElem = elem as ChartTradeElement;

								if (tradeElem != null)
								{
									var myTrade = (MyTrade)pair2.Value;
									var series = _tradeSeries[tradeElem];

									var list = new[]
									{
										series.Item1,
										series.Item2,
									};

									// A null trade adds an empty point to both the buy and sell
									// series at this time.
									if (myTrade == null)
									{
										foreach (var subSeries in list)
										{
											subSeries.Points.Add(new DataPoint
											{
												XValue = chartTime,
												YValues = new double[1],
												IsEmpty = true,
											});
										}
									}
									else
									{
										var point = new DataPoint
										{
											XValue = chartTime,
											YValues = new[] { (double)myTrade.Trade.Price },
											ToolTip = myTrade.ToString(),
										};

										// The trade goes into the series for its order's side, and
										// the other side gets an empty point at the same time, so
										// both series gain exactly one point per value.
										var s1 = myTrade.Order.Direction == Sides.Buy
											? series.Item1
											: series.Item2;

										var s2 = myTrade.Order.Direction == Sides.Buy
											? series.Item2
											: series.Item1;

										s1.Points.Add(point);
										s2.Points.Add(new DataPoint
										{
											XValue = chartTime,
											YValues = new double[1],
											IsEmpty = true,
										});

										UpdateMinMax(myTrade.Trade.Price);
									}
								}
								else
								{
									var orderElem = elem as ChartOrderElement;

									if (orderElem != null)
									{
										var order = (Order)pair2.Value;
										var series = _orderSeries[orderElem];

										var list = new[]
										{
											series.Item1,
											series.Item2,
										};

										if (order == null)
										{
											foreach (var subSeries in list)
											{
												subSeries.Points.Add(new DataPoint
												{
													XValue = chartTime,
													YValues = new double[1],
													IsEmpty = true,
												});
											}
										}
										else
										{
											var point = new DataPoint
											{
												XValue = chartTime,
												YValues = new[] { (double)order.Price },
												ToolTip = order.ToString(),
											};

											// Same split as for trades: the order's price goes to
											// its side's series, and an empty point goes to the
											// opposite one.
											var s1 = order.Direction == Sides.Buy
												? series.Item1
												: series.Item2;

											var s2 = order.Direction == Sides.Buy
												? series.Item2
												: series.Item1;

											s1.Points.Add(point);
											s2.Points.Add(new DataPoint
											{
												XValue = chartTime,
												YValues = new double[1],
												IsEmpty = true,
											});

											UpdateMinMax(order.Price);
										}
									}
									else
										throw new ArgumentException("Неизвестный элемент графика {0}.".Put(elem));
								}
							}
						}
					}
				}

				UpdateYMinMax();

				if (_chart.IsAutoScroll)
					NativeArea.AxisX.ScaleView.Scroll(ScrollType.Last);
			}

			/// <summary>
			/// Iterates over a copy because RemoveSeries removes each element from _elements while
			/// the loop runs.
			/// </summary>
			public void RemoveAllSeries()
			{
				_elements.ToArray().ForEach(RemoveSeries);
			}

			/// <summary>
			/// Picks the Y range and applies it. When the X axis is zoomed, the range is taken from
			/// the non-empty points visible in this area's series; otherwise the running
			/// _minY/_maxY are used. With no data the range falls back to 0..1. When values are
			/// shown on the secondary axis, it copies the primary axis scale.
			/// </summary>
			public void UpdateYMinMax()
			{
				double? maxY;
				double? minY;

				if (NativeArea.AxisX.ScaleView.IsZoomed && _chart.MsChart.Series.Count > 0)
				{
					var maxXView = NativeArea.AxisX.ScaleView.ViewMaximum;
					var minXView = NativeArea.AxisX.ScaleView.ViewMinimum;

					minY = maxY = null;

					foreach (var series in _chart.MsChart.GetSeries(NativeArea))
					{
						// With indexed X values, ViewMinimum and ViewMaximum are point positions,
						// so points are sliced by index; otherwise they are compared with each
						// point's X time value.
						var nativePoints = _chart.IsIndexed
							                   ? series.Points.Skip((int)minXView).Take((int)(maxXView - minXView))
							                   : series.Points.Where(point => point.XValue >= minXView && point.XValue <= maxXView);

						var points = nativePoints.Where(p => !p.IsEmpty).ToList();

						if (points.IsEmpty())
							continue;

						var max = points.Max(p => p.YValues.Max());
						var min = points.Min(p => p.YValues.Min());

						if (minY == null)
						{
							maxY = max;
							minY = min;
						}
						else
						{
							maxY = maxY.Value.Max(max);
							minY = minY.Value.Min(min);
						}
					}
				}
				else
				{
					minY = _minY;
					maxY = _maxY;
				}

				UpdateAxisMinMax(minY ?? 0, maxY ?? 1);

				if (_area.AxisValuesPosition)
				{
					NativeArea.AxisY2.Maximum = NativeArea.AxisY.Maximum;
					NativeArea.AxisY2.Minimum = NativeArea.AxisY.Minimum;
					NativeArea.AxisY2.Interval = NativeArea.AxisY.Interval;
				}
			}

			/// <summary>
			/// Widens the running range to include the value; the first value sets both bounds.
			/// </summary>
			private void UpdateMinMax(decimal value)
			{
				var doubleValue = (double)value;

				_minY = _minY == null
					        ? doubleValue
					        : _minY.Value.Min(doubleValue);

				_maxY = _maxY == null
					        ? doubleValue
					        : _maxY.Value.Max(doubleValue);
			}

			/// <summary>
			/// Moves number to a multiple of interval, down or up. Rounding up always adds the
			/// remainder's complement, so a number that is already a multiple is raised by a full
			/// interval: RoundOff(987, 5, false) gives 985, RoundOff(1056, 5, true) gives 1060, and
			/// RoundOff(1060, 5, true) gives 1065.
			/// </summary>
			private static int RoundOff(int number, int interval, bool roundUp)
			{
				var num = Math.Abs(number % interval);

				if (roundUp)
					number += (interval - num);
				else
					number -= (num);

				return number;
			}

			/// <summary>
			/// Sets the Y axis bounds to whole numbers and chooses a round gridline interval from
			/// the pixel height of the plot. Example: a 400 px chart with the area at 100% and an
			/// inner plot at 80% gives 320 px, or 32 steps of 10 px. Bounds 987.2 to 1055.3 become
			/// 987 and 1056, so step is 69/32 ≈ 2.16; 1 still fits twice, 5 fits zero times, so the
			/// interval is 5, the step rounds up to 5, and the axis runs from 985 to 1060.
			/// </summary>
			private void UpdateAxisMinMax(double min, double max)
			{
				var yAxis = NativeArea.AxisY;

				var oldMax = yAxis.Maximum;
				var oldMin = yAxis.Minimum;

				yAxis.Maximum = max.Ceiling();
				yAxis.Minimum = min.Floor();

				// Pixel height of the inner plot: the chart's height times the area's share of it,
				// times the plot's share of the area, both shares given as percentages.
				var height = _chart.MsChart.Size.Height * (NativeArea.Position.Height / 100f) * NativeArea.InnerPlotPosition.Height / 100f;

				// With zero height, as before layout, the interval step is skipped and the bounds
				// stay at their ceiling and floor.
				if (height != 0)
				{
					var values = new[] { 1, 5, 10, 20, 50, 100, 200, 500, 1000, 5000 , 10000 };

					const int pixelStep = 10;

					var oneStepPixels = height / pixelStep;

					var step = ((yAxis.Maximum - yAxis.Minimum) / oneStepPixels);

					var niceInterval = 1;

					foreach (var val in values)
					{
						// The first candidate that does not fit into step at least once becomes
						// the interval base; if none qualifies, it stays 1.
						var times = (step / val).To<int>();

						if (times != 0) continue;

						niceInterval = val;
						break;
					}

					// Rounding up always adds at least the remainder's complement, so a step that
					// truncates to 0 becomes niceInterval and the bound rounding below never
					// divides by zero.
					step = RoundOff((int)step, niceInterval, true);

					yAxis.Interval = step;
					yAxis.Maximum = RoundOff((int)yAxis.Maximum, (int)step, true);
					yAxis.Minimum = RoundOff((int)yAxis.Minimum, (int)step, false);
				}

				// Equal bounds, such as a flat price, are spread by 10 so the axis keeps a nonzero
				// span.
				if (yAxis.Maximum == yAxis.Minimum)
				{
					yAxis.Maximum = yAxis.Minimum + 10;
					NativeArea.RecalculateAxesScale();
				}
				else if (yAxis.Maximum < yAxis.Minimum)
					throw new InvalidOperationException("Для значений min={0} max={1} неправильно были расчитаны экстремумы {2} {3}.".Put(min, max, yAxis.Minimum, yAxis.Maximum));
				else if (oldMin != yAxis.Minimum || oldMax != yAxis.Maximum)
					NativeArea.RecalculateAxesScale();
			}

			/// <summary>
			/// Clears the points of the given elements held by this area but keeps their series.
			/// The candle's last-point reference is dropped so the next candle appends. The running
			/// Y range is cleared even when none of the elements belong to this area.
			/// </summary>
			public void Reset(IEnumerable<IChartElement> elements)
			{
				foreach (var elem in elements)
				{
					if (!_elements.Contains(elem))
						continue;

					var indicatorElem = elem as ChartIndicatorElement;

					if (indicatorElem != null)
					{
						_indicatorSeries[indicatorElem].Item1.Values.ForEach(_chart.MsChart.ClearPoints);
					}

					var candleElem = elem as ChartCandleElement;

					if (candleElem != null)
					{
						var series = _candlesSeries[candleElem];
						_chart.MsChart.ClearPoints(series.First);
						series.Second = null;
					}

					var tradeElem = elem as ChartTradeElement;

					if (tradeElem != null)
					{
						var series = _tradeSeries[tradeElem];
						_chart.MsChart.ClearPoints(series.Item1);
						_chart.MsChart.ClearPoints(series.Item2);
					}

					var orderElem = elem as ChartOrderElement;

					if (orderElem != null)
					{
						var series = _orderSeries[orderElem];
						_chart.MsChart.ClearPoints(series.Item1);
						_chart.MsChart.ClearPoints(series.Item2);
					}
				}

				_minY = null;
				_maxY = null;
			}
		}

		#endregion

		/// <summary>
		/// The Areas list. Adding a ChartArea creates and styles its native area and AreaInfo and
		/// relays out every area; removing or clearing tears them down. It also passes drawing
		/// calls on to each AreaInfo and persists the areas.
		/// </summary>
		private sealed class ChartAreaCollection : BaseList<ChartArea>, IPersistable
		{
			private readonly Chart _chart;
			/// <summary>
			/// One AreaInfo for each ChartArea in the list. Layout and alignment loop over this
			/// dictionary, so its enumeration order decides which area sits on top and which one
			/// anchors alignment.
			/// </summary>
			private readonly Dictionary<ChartArea, AreaInfo> _info = new Dictionary<ChartArea, AreaInfo>();
			private readonly System.Drawing.Color _lineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);

			public ChartAreaCollection(Chart chart)
			{
				if (chart == null) throw new ArgumentNullException(nameof(chart));
				_chart = chart;
			}

			protected override void OnAdded(ChartArea item)
			{
				base.OnAdded(item);

				var nativeArea = new System.Windows.Forms.DataVisualization.Charting.ChartArea(ChartHelper.SeriesName("ChartArea"))
				{
					AxisX =
					{
						IsLabelAutoFit = false,
						Interval = 1,
						ScrollBar =
						{
							Size = 20,
							Enabled = false,
							ButtonStyle = ScrollBarButtonStyles.All,
							IsPositionedInside = false,
						},
						ScaleView =
						{
							Zoomable = true,
							SizeType = DateTimeIntervalType.Auto,
							SmallScrollSizeType = DateTimeIntervalType.Minutes,
							SmallScrollSize = 1,
						},
						LabelStyle =
						{
							Font = new Font("Trebuchet MS", 8.25f, System.Drawing.FontStyle.Bold),
							IsEndLabelVisible = false,
							Format = "yyyy.MM.dd HH:mm"
						},
						LineColor = _lineColor,
						MajorGrid =
						{
							LineColor = _lineColor,
							LineWidth = 1,
							IntervalType = DateTimeIntervalType.Days,
							Interval = 1,
							Enabled = true,
						},
						MinorGrid =
						{
							LineColor = _lineColor,
							IntervalType = DateTimeIntervalType.Hours,
							Interval = 1,
						},
						IntervalAutoMode = IntervalAutoMode.VariableCount,
						Enabled = AxisEnabled.False
					},
					AxisY =
					{
						IntervalType = DateTimeIntervalType.NotSet,
						IsLabelAutoFit=false,
						LabelStyle =
						{
							Font = new Font("Trebuchet MS", 8.25f, System.Drawing.FontStyle.Bold),
							Format = "{0:#,##}"
						},
						LineColor = _lineColor,
						MajorGrid =
						{
							LineColor = _lineColor,
							LineWidth = 1,
							IntervalType = DateTimeIntervalType.Number,
							Enabled = true,
						},
						MinorGrid =
						{
							LineColor = _lineColor,
							IntervalType = DateTimeIntervalType.Number,
							Enabled = false,
						},
						IsStartedFromZero = false,
						Enabled = AxisEnabled.True,
					},
					AxisY2 =
					{
						IntervalType = DateTimeIntervalType.NotSet,
						IsLabelAutoFit = false,
						LabelStyle =
						{
							Font = new Font("Trebuchet MS", 8.25f, System.Drawing.FontStyle.Bold),
							Format = "{0:#,##}"
						},
						LineColor = _lineColor,
						MajorGrid =
						{
							LineColor = _lineColor,
							LineWidth = 1,
							IntervalType = DateTimeIntervalType.Number,
							Enabled = true,
						},
						MinorGrid =
						{
							LineColor = _lineColor,
							IntervalType = DateTimeIntervalType.Number,
							Enabled = false,
						},
						IsStartedFromZero = false,
					},
					BackColor = Color.FromArgb(64, 165, 191, 228),
					BackSecondaryColor = Color.White,
					BackGradientStyle = GradientStyle.TopBottom,
					BorderColor = _lineColor,
					BorderDashStyle = ChartDashStyle.Solid,
					ShadowColor = Color.Transparent,
					CursorX =
					{
						AutoScroll = true,
						IsUserEnabled = true,
						IsUserSelectionEnabled = true,
						LineColor = System.Drawing.Color.LightBlue,
						SelectionColor = System.Drawing.Color.Gainsboro,
						Interval = 0,

					},
					Position =
					{
						Auto = false,
						Width = 100,
						X = 0,
					}
				};

				// Changes to an area's height or value-axis side require new positions and axis
				// visibility for every area.
				item.PropertyChanged += (_, __) =>
				{
					UpdateAreasPosition();
					UpdateAreasAxisPosition();
				};

				// The AreaInfo is created before the native area is added to the chart, and its
				// constructor already creates series for any elements the area holds.
				_info.Add(item, new AreaInfo(item, nativeArea, _chart));
				_chart.MsChart.ChartAreas.Add(nativeArea);

				UpdateAreasPosition();
				UpdateAreasAxisPosition(); 

				AlignAreas();
			}

			protected override void OnRemoved(ChartArea item)
			{
				base.OnRemoved(item);

				RemoveArea(item);

				UpdateAreasPosition();
				AlignAreas();
			}

			private void RemoveArea(ChartArea item)
			{
				_info[item].RemoveAllSeries();
				_chart.MsChart.ChartAreas.Remove(_info[item].NativeArea);
				_info.Remove(item);
			}

			/// <summary>
			/// Native areas and their series are removed while the list still holds the items; the
			/// base class then clears the list itself.
			/// </summary>
			protected override bool OnClearing()
			{
				foreach (var area in this)
				{
					RemoveArea(area);
				}

				return base.OnClearing();
			}

			private void UpdateAreasAxisPosition()
			{
				foreach (var pair in _info)
				{
					var area = pair.Key;
					var nativeArea = pair.Value.NativeArea;

					// Exactly one of the two Y axes is shown: the secondary one when
					// AxisValuesPosition is set, the primary one otherwise.
					nativeArea.AxisY2.Enabled = area.AxisValuesPosition ? AxisEnabled.True : AxisEnabled.False;
					nativeArea.AxisY.Enabled = area.AxisValuesPosition ? AxisEnabled.False : AxisEnabled.True;
				}
			}

			/// <summary>
			/// Stacks the native areas top to bottom, giving each a share of the height
			/// proportional to its ChartArea.Height, with a gap of ToRelativeY(5) between areas.
			/// Example with gap g = 1 and heights 70 and 30: sum is 101, the first area gets 69.3
			/// at Y 1, the second 29.7 at Y 70.3, ending at 100. Heights are capped at 100.
			/// </summary>
			private void UpdateAreasPosition()
			{
				var sum = this.Sum(area => area.Height) + Math.Max((Count - 1), 0) * _chart.MsChart.ToRelativeY(5);

				var y = 0f;

				var i = 0;

				foreach (var pair in _info)
				{
					var area = pair.Key;
					var nativeArea = pair.Value.NativeArea;

					nativeArea.Position.Height = Math.Min((area.Height * 100) / sum, 100);
					nativeArea.Position.Y = y;
					if (i < (Count - 1))
						nativeArea.Position.Y += _chart.MsChart.ToRelativeY(5);
					y = nativeArea.Position.Bottom;
					i++;
				}
			}

			/// <summary>
			/// The first area in _info is the alignment anchor, and each later aligned area lines
			/// up with it vertically. Only areas that are not aligned, and the last area, show
			/// X-axis labels, tick marks and a scrollbar, so stacked aligned areas share one time
			/// axis at the bottom.
			/// </summary>
			private void AlignAreas()
			{
				if (Count == 0)
					return;

				var i = 0;

				foreach (var pair in _info)
				{
					var area = pair.Key;
					var nativeArea = pair.Value.NativeArea;

					if (area.IsAligned && i > 0)
					{
						nativeArea.AlignWithChartArea = _info.First().Value.NativeArea.Name;
						nativeArea.AlignmentStyle = AreaAlignmentStyles.All;
						nativeArea.AlignmentOrientation = AreaAlignmentOrientations.Vertical;
					}

					if (!area.IsAligned || (i == Count - 1))
					{
						nativeArea.AxisX.Enabled = AxisEnabled.True;
						nativeArea.AxisX.ScrollBar.Enabled = true;
						nativeArea.AxisX.LabelStyle.Enabled = true;
						nativeArea.AxisX.MajorTickMark.Enabled = true;
					}
					else
					{
						nativeArea.AxisX.ScrollBar.Enabled = false;
						nativeArea.AxisX.LabelStyle.Enabled = false;
						nativeArea.AxisX.MajorTickMark.Enabled = false;
					}

					i++;
				}
			}

			public void UpdateYMinMax()
			{
				foreach (var info in _info)
				{
					info.Value.UpdateYMinMax();
				}
			}

			/// <summary>
			/// Suspends series updates while the action runs and resumes and invalidates them in
			/// finally, so a batch is drawn once and an exception does not leave drawing suspended.
			/// </summary>
			private void ProcessDraw(Action action)
			{
				if (action == null)
					throw new ArgumentNullException(nameof(action));

				_chart.MsChart.Series.SuspendUpdates();

				try
				{
					action();
				}
				finally
				{
					_chart.MsChart.Series.ResumeUpdates();
					_chart.MsChart.Series.Invalidate();
				}
			}

			public void ProcessValues(IDictionary<DateTime, IDictionary<IChartElement, object>> values)
			{
				if (values == null)
					throw new ArgumentNullException(nameof(values));

				ProcessDraw(() =>
				{
					foreach (var pair in _info)
					{
						pair.Value.ProcessValues(values);
					}
				});
			}

			public void Reset(IEnumerable<IChartElement> elements)
			{
				ProcessDraw(() =>
				{
					foreach (var info in _info.Values)
					{
						info.Reset(elements);
					}
				});
			}

			/// <summary>
			/// Replaces every current area with areas rebuilt from the stored list; each addition
			/// goes through OnAdded, which creates native areas and relays them out.
			/// </summary>
			public void Load(SettingsStorage storage)
			{
				Clear();

				this.AddRange(storage.GetValue<IEnumerable<SettingsStorage>>(nameof(Areas)).Select(s =>
				{
					var area = new ChartArea();
					area.Load(s);
					return area;
				}));
			}

			public void Save(SettingsStorage storage)
			{
				storage.SetValue(nameof(Areas), this.Select(a =>
				{
					var s = a.Save();
					// The native area's height, a percentage of the chart, is saved in place of
					// the area's own Height value.
					s.SetValue(nameof(ChartArea.Height),_info[a].NativeArea.Position.Height);
					return s;
				}).ToArray());
			}
		}

		/// <summary>
		/// Created in the constructor after InitializeComponent, since the collection works on
		/// MsChart.
		/// </summary>
		private readonly ChartAreaCollection _areas;

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/>.
		/// </summary>
		public Chart()
		{
			InitializeComponent();

			MsChart.Palette = ChartColorPalette.SemiTransparent;

			_areas = new ChartAreaCollection(this);

			// Set before any area exists, because series read IsIndexed only when they are
			// created.
			IsIndexed = false;

			BackColor = System.Windows.Media.Colors.LightSteelBlue;
			BackSecondaryColor = System.Windows.Media.Colors.White;
			BackGradientStyle = GradientStyle.TopBottom;

			// The Y scale depends on the visible X range and the pixel height of each area, so any
			// view change, scrollbar click or resize triggers a rescale.
			MsChart.AxisViewChanged += OnChartAxisViewChanged;
			MsChart.AxisScrollBarClicked += OnAxisScrollBarClicked;
			MsChart.SizeChanged += OnChartSizeChanged;
			MsChart.AreaSizeChanged += OnChartAreaSizeChanged;
			IsAutoScroll = true;
		}

		/// <summary>
		/// Is chart x-axis indexed.
		/// </summary>
		public bool IsIndexed { get; set; }

		/// <summary>
		/// Chart areas.
		/// </summary>
		public INotifyList<ChartArea> Areas
		{
			get { return _areas; }
		}

		/// <summary>
		/// Gradient. Start color.
		/// </summary>
		[Description("Фон графика для начала градиента.")]
		[Category("Фон")]
		[DisplayName("Цвет 1")]
		public System.Windows.Media.Color BackColor
		{
			get { return MsChart.BackColor.ToWpf(); }
			set { MsChart.BackColor = value.ToWin(); }		
		}

		/// <summary>
		/// Gradient. End color.
		/// </summary>
		[DisplayName("Цвет 2")]
		[Description("Фон графика для окончания градиента.")]
		[Category("Фон")]
		public System.Windows.Media.Color BackSecondaryColor
		{
			get { return MsChart.BackSecondaryColor.ToWpf(); }
			set { MsChart.BackSecondaryColor = value.ToWin(); }
		}

		/// <summary>
		/// Gradient.
		/// </summary>
		[Description("Стиль градиента для фона.")]
		[DisplayName("Градиент")]
		[Category("Фон")]
		public GradientStyle BackGradientStyle
		{
			get { return MsChart.BackGradientStyle; }
			set { MsChart.BackGradientStyle = value; }
		}

		/// <summary>
		/// When true, each ProcessValues call scrolls every area's X view to the last point; Load
		/// defaults it to true when the stored setting is missing.
		/// </summary>
		[Browsable(false)]
		public bool IsAutoScroll { get; set; }

		/// <summary>
		/// To load settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		public void Load(SettingsStorage storage)
		{
			// Each setting is read back under the same name Save writes it with.
			BackColor = ChartHelper.ToColor(storage.GetValue<SettingsStorage>(nameof(BackColor)));
			BackSecondaryColor = ChartHelper.ToColor(storage.GetValue<SettingsStorage>(nameof(BackSecondaryColor)));
			BackGradientStyle = storage.GetValue<string>(nameof(BackGradientStyle)).To<GradientStyle>();
			IsAutoScroll = storage.GetValue(nameof(IsAutoScroll), true);
			_areas.Load(storage.GetValue<SettingsStorage>(nameof(Areas)));
		}

		/// <summary>
		/// To save settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		public void Save(SettingsStorage storage)
		{
			storage.SetValue(nameof(BackColor), BackColor.ToStorage());
			storage.SetValue(nameof(BackSecondaryColor), BackSecondaryColor.ToStorage());
			storage.SetValue(nameof(BackGradientStyle), BackGradientStyle.ToString());
			storage.SetValue(nameof(IsAutoScroll), IsAutoScroll);
			storage.SetValue(nameof(Areas), _areas.Save());
		}

		private void OnChartAreaSizeChanged()
		{
			_areas.UpdateYMinMax();
		}

		private void OnChartSizeChanged(object sender, EventArgs e)
		{
			_areas.UpdateYMinMax();
		}

		private void OnAxisScrollBarClicked(object sender, ScrollBarEventArgs e)
		{
			_areas.UpdateYMinMax();
		}

		private void OnChartAxisViewChanged(object sender, ViewEventArgs e)
		{
			_areas.UpdateYMinMax();
		}

		/// <summary>
		/// To reset the chart.
		/// </summary>
		/// <param name="elements">Chart elements.</param>
		public void Reset(IEnumerable<IChartElement> elements)
		{
			// Only the points of the listed elements are cleared; their series and areas stay in
			// place for new data.
			if (elements == null)
				throw new ArgumentNullException(nameof(elements));

			_areas.Reset(elements);
		}

		/// <summary>
		/// To refresh the chart.
		/// </summary>
		/// <param name="values">Data.</param>
		public void ProcessValues(IDictionary<DateTime, IDictionary<IChartElement, object>> values)
		{
			// A null batch is rejected by the collection with ArgumentNullException before any
			// drawing is suspended.
			_areas.ProcessValues(values);
		}
	}
}
