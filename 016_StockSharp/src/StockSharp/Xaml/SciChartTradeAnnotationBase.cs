/*
 * Chart annotation wrapping a MyTrade and exposing its order direction, volume and price as
 * display strings.
 */
namespace StockSharp.Xaml
{
	using System;
	using System.Globalization;

	using Abt.Controls.SciChart;

	using StockSharp.BusinessEntities;

	class SciChartTradeAnnotationBase : CustomAnnotation
	{
		protected readonly MyTrade _trade;

		public SciChartTradeAnnotationBase(MyTrade trade)
		{
			if (trade == null)
				throw new ArgumentException("trade");

			_trade = trade;
		}

		public string BuySell
		{
			get { return _trade.Order.Direction.ToString(); }
		}

		public string Quantity
		{
			// Invariant culture keeps a dot separator, so a volume of 1.5 shows as "1.5" whatever
			// the machine's locale.
			get { return _trade.Trade.Volume.ToString(CultureInfo.InvariantCulture); }
		}

		public string DealPrice
		{
			get { return _trade.Trade.Price.ToString(CultureInfo.InvariantCulture); }
		}
	}
}
