/*
 * Builds a synthetic order book for one security around a seed price taken from that security's
 * own current market data. GetSeedPrice picks a reference price and shifts it randomly by whole
 * price steps. Generate then builds bid and ask levels one after another from that price through
 * CreateQuote and writes both sides into the given depth.
 */
namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Генератор стакана котировок на основе цен инструмента.
	/// </summary>
	public class BySecurityMarketDepthGenerator : MarketDepthGenerator
	{
		/// <summary>
		/// Создать <see cref="BySecurityMarketDepthGenerator"/>.
		/// </summary>
		public BySecurityMarketDepthGenerator()
		{

		}

		/// <summary>
		/// Получить затравочная цена.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <returns>Затравочная цена.</returns>
		public virtual double GetSeedPrice(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			var seedPrice = 0.0;

			// The sources are tried in this order: last trade price, best bid plus half the
			// spread, best ask minus half the spread, close price, then open price. The first
			// nonzero one wins.
			if (security.LastTrade.Price != 0)
				seedPrice = security.LastTrade.Price;
			else if (security.BestBid.Price != 0)
				seedPrice = security.BestBid.Price + security.BestPair.SpreadPrice / 2;
			else if (security.BestAsk.Price != 0)
				seedPrice = security.BestAsk.Price - security.BestPair.SpreadPrice / 2;
			else if (security.ClosePrice != 0)
				seedPrice = security.ClosePrice;
			else if (security.OpenPrice != 0)
				seedPrice = security.OpenPrice;

			// Zero here means none of the sources had a price, so no book can be built.
			if (seedPrice == 0)
				throw new ArgumentException("Не задана затравочная цена.", "security");

			// The shift is a whole number of MinStepSize steps, bounded by
			// Settings.MaxPriceStepCount in both directions. For example, a seed of 100 with a
			// step of 0.5 and a draw of 2 gives 101.
			return seedPrice + (RandomGen.GetInt(-Settings.MaxPriceStepCount, Settings.MaxPriceStepCount) * security.MinStepSize);
		}

		/// <summary>
		/// Сгенерировать стакан котировок.
		/// </summary>
		/// <param name="data">Стакан котировок.</param>
		/// <param name="security">Инструмент.</param>
		/// <param name="trades">Список сделок.</param>
		public override void Generate(MarketDepth data, Security security, IEnumerable<Trade> trades)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			if (security == null)
				throw new ArgumentNullException("security");

			var bids = new List<Quote>();
			var asks = new List<Quote>();

			// The bid side and the ask side both start from the same randomized seed.
			var bestPrice = GetSeedPrice(security);
			var bestBidPrice = bestPrice;
			var bestAskPrice = bestPrice;

			// generate bids
			for (var i = 0; i < Settings.MaxBidsDepth; i++)
			{
				var quote = CreateQuote(security, bestBidPrice, OrderDirections.Buy);

				// A nonpositive price ends this side early, so a side may hold fewer than
				// MaxBidsDepth levels.
				if (quote.Price <= 0)
					break;

				bids.Add(quote);

				// Each next level is derived from the previous level's price, not from the seed.
				bestBidPrice = quote.Price;
			}

			// generate asks
			for (var i = 0; i < Settings.MaxAsksDepth; i++)
			{
				var quote = CreateQuote(security, bestAskPrice, OrderDirections.Sell);

				if (quote.Price <= 0)
					break;

				asks.Add(quote);

				bestAskPrice = quote.Price;
			}

			data.Update(bids, asks, true);
		}
	}
}
