/*
 * Holds one indicator point: a moment in time and its numeric value.
 */
namespace Ecng.Trading.Xaml
{
	using System;

	public class CustomChartIndicator
	{
		public DateTime Time { get; set; }
		public double Value { get; set; }
	}
}
