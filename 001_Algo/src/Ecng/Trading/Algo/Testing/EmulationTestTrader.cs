namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;
	using Ecng.ComponentModel;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Базовый класс для тестирования торговых стратегий, которые генерируют необходимые котировки самостоятельно.
	/// </summary>
	public class EmulationTestTrader : BaseTimeShiftTrader
	{
		// генератор стакана котировок
		private MarketDepthGenerator _depthGenerator;
		// генератор сделок
		private TradeGenerator _tradeGenerator;

		/// <summary>
		/// Создать объект <see cref="EmulationTestTrader"/>.
		/// </summary>
		/// <param name="securitySettings">Параметры генерации котировок для инструментов.</param>
		/// <param name="portfolios">Портфели для торгов.</param>
		public EmulationTestTrader(IDictionary<Security, TimeSpan> securitySettings, IEnumerable<Portfolio> portfolios) : base(securitySettings, portfolios)
		{
			DepthGenerator = new BySecurityMarketDepthGenerator();
			TradeGenerator = new BySecurityTradeGenerator(GetEmulator().GetSettings().tradeIdGenerator);
		}

		/// <summary>
		/// Генератор стакана котировок.
		/// </summary>
		public MarketDepthGenerator DepthGenerator
		{
			get
			{
				return _depthGenerator;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_depthGenerator = value;
			}
		}

		/// <summary>
		/// Генератор сделок.
		/// </summary>
		public TradeGenerator TradeGenerator
		{
			get
			{
				return _tradeGenerator;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_tradeGenerator = value;
			}
		}

		/// <summary>
		/// Достигнута определенная данными дата.
		/// </summary>
		/// <param name="prevTime">Дата, с которой проводился сдвиг.</param>
		/// <param name="currentTime">Достигнутая дата.</param>
		/// <returns>Новые котировки.</returns>
		public override IEnumerable<MarketDepth> OnGoto(DateTime prevTime, DateTime currentTime)
		{
			var trades = new List<Trade>();
			var changedSecurities = new HashSet<Security>();
			var result = new List<MarketDepth>();

			foreach (var security in Securities)
			{
				// получаем колличество новых сделок
				var newTradesCount = GetNewTradesCount(security);

				if (newTradesCount > 0)
				{
					// получаем случайное колличество сделок в пределах колличества новых сделок
					newTradesCount = RandomGen.GetInt(0, newTradesCount);

					Trade lastTrade = null;

					// генерируем сделки
					for (var i = 0; i < newTradesCount; i++)
					{
						// The generator gets an empty history, so its price depends only on the
						// security's current prices.
						var trade = TradeGenerator.Generate(security, MarketTime, new Trade[0]);

						trades.Add(trade);

						lastTrade = trade;
					}

					if (lastTrade != null)
					{
						// устанавливаем последнюю сделку
						security.LastTrade = lastTrade;
						// устанавливаем цену закрытия
						security.ClosePrice = security.LastTrade.Price;
						// обновляем минимальную и максимальную цены
						security.MaxPrice = Math.Max(security.MaxPrice, security.ClosePrice);
						// A MinPrice of zero means unset, so the first close becomes the minimum
						// instead of zero staying the minimum.
						security.MinPrice = security.MinPrice == 0 ? security.ClosePrice : Math.Min(security.MinPrice, security.ClosePrice);

						changedSecurities.Add(security);
					}
				}

				// The book is only generated once the security has a traded price; before the
				// first trade no depth is produced.
				if (security.LastTrade.Price != 0)
				{
					// обновляем стакан котировок
					var depth = GetMarketDepth(security);

					if (IsMarketDepthChangeRequired(depth))
					{
						// The depth is regenerated no more often than the security's frequency;
						// fresh depths are left untouched.
						DepthGenerator.Generate(depth, security, new Trade[0]);
						result.Add(depth);

						// устанавливаем лучшие котировки
						security.BestBid = depth.BestBid;
						security.BestAsk = depth.BestAsk;
					}
				}
			}

			// Trades are raised before quotes and security changes, so subscribers see new trades
			// first within a step.
			RaiseNewTrades(trades);
			
			RaiseQuotesChanged(result);
			RaiseSecuritiesChanged(changedSecurities);

			return result;
		}

		/// <summary>
		/// Получить колличество новых сделок для инструмента.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <returns>Колличество новых сделок.</returns>
		protected virtual int GetNewTradesCount(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			// A security that has never traded gets one trade so it has a price to seed the book
			// from.
			if (security.LastTrade.Time == default(DateTime))
				return 1;

			// Example: 9 seconds since the last trade with a 1 second frequency gives 9 / 1 / 3 =
			// 3 trades at most.
			var ts = (MarketTime - security.LastTrade.Time).Ticks;
			var frequency = GetSecurityFrequency(security).Ticks;

			// ограничивем колличество сделок, чтобы получить примерно одну сделку за три обновления стакана
			return (int)(ts / frequency) / 3;
		}
	}
}
