/*
 * Builds an order book that follows recent trades. The first trade in the list is the reference,
 * and the first trades found priced above and below it become the top ask and the top bid. Each
 * side is then filled with levels generated through CreateQuote from its current top price, up to
 * the configured depth. With no trades, the depth is left unchanged.
 */
namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using Ecng.Common;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Генератор стакана котировок, следующий за трендом.
	/// </summary>
	public class ByTrendMarketDepthGenerator : MarketDepthGenerator
	{
		/// <summary>
		/// Создать <see cref="ByTrendMarketDepthGenerator"/>.
		/// </summary>
		public ByTrendMarketDepthGenerator()
		{

		}

		public override void Generate(MarketDepth data, Security security, IEnumerable<Trade> trades)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			if (security == null)
				throw new ArgumentNullException("security");

			if (trades == null)
				throw new ArgumentNullException("trades");

			var bids = new List<Quote>();
			var asks = new List<Quote>();

			// The first element is taken as the reference trade. An empty sequence means nothing
			// is generated and data is not updated.
			var lastTrade = trades.FirstOrDefault();

			if (lastTrade != null)
			{
				var bestBidPrice = lastTrade.Price;
				var bestAskPrice = lastTrade.Price;

				Trade bestBidTrade = null;
				Trade bestAskTrade = null;

				// Trades priced equal to the reference, including the reference itself, are
				// skipped. For example, prices 100, 100, 101, 99 give an ask at 101 and a bid at
				// 99.
				foreach (var trade in trades)
				{
					// ищем сделку на покупку с ценой выше цены последней сделки
					if (trade.Price > lastTrade.Price && bestAskTrade == null)
						bestAskTrade = trade;
					// ишем сделку на продажу с ценой ниже цены последней сделки
					else if (trade.Price < lastTrade.Price && bestBidTrade == null)
						bestBidTrade = trade;

					// как только найдены обе сделки, останавливаем цикл
					if (bestBidTrade != null && bestAskTrade != null)
						break;
				}

				// генерируем котировки относительно найденных сделок

				if (bestBidTrade != null)
				{
					// The found trade becomes the top bid with its own volume, and later bid
					// levels are built from its price instead of the reference price.
					bids.Add(new Quote { OrderDirection = OrderDirections.Buy, Price = bestBidTrade.Price, Security = security, Volume = bestBidTrade.Volume });
					bestBidPrice = bestBidTrade.Price;
				}

				if (bestAskTrade != null)
				{
					asks.Add(new Quote { OrderDirection = OrderDirections.Sell, Price = bestAskTrade.Price, Security = security, Volume = bestAskTrade.Volume });
					bestAskPrice = bestAskTrade.Price;
				}

				// The remaining count excludes the trade-based quote, so with MaxBidsDepth 5 and a
				// found bid, four more levels are generated. If no lower trade exists, the side
				// starts from the reference price.
				var maxBidDepthCount = Settings.MaxBidsDepth - bids.Count;

				for (var i = 0; i < maxBidDepthCount; i++)
				{
					var quote = CreateQuote(security, bestBidPrice, OrderDirections.Buy);

					// A nonpositive price stops this side early.
					if (quote.Price <= 0)
						break;

					bids.Add(quote);

					bestBidPrice = quote.Price;
				}

				var maxAskDepthCount = Settings.MaxAsksDepth - asks.Count;

				for (var i = 0; i < maxAskDepthCount; i++)
				{
					var quote = CreateQuote(security, bestAskPrice, OrderDirections.Sell);

					if (quote.Price <= 0)
						break;

					asks.Add(quote);

					bestAskPrice = quote.Price;
				}

				// This update is reached only when at least one trade exists.
				data.Update(bids, asks, true);
			}
		}
	}
}
