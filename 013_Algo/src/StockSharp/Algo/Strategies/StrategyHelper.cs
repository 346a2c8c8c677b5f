namespace StockSharp.Algo.Strategies
{
	using System;
	using System.Runtime.CompilerServices;

	using StockSharp.Algo.Candles;
	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// Orders and settings of a strategy.
	/// </summary>
	public static class StrategyHelper
	{
		private static readonly ConditionalWeakTable<Strategy, CandleManager> _candleManagers = new ConditionalWeakTable<Strategy, CandleManager>();

		/// <summary>
		/// A limit buy at the price, not registered yet.
		/// </summary>
		public static Order BuyAtLimit(this Strategy strategy, decimal price, decimal? volume = null) => CreateOrder(strategy, Sides.Buy, OrderTypes.Limit, price, volume);

		/// <summary>
		/// A market buy, not registered yet.
		/// </summary>
		public static Order BuyAtMarket(this Strategy strategy, decimal? volume = null) => CreateOrder(strategy, Sides.Buy, OrderTypes.Market, 0, volume);

		/// <summary>
		/// A market sell, not registered yet.
		/// </summary>
		public static Order SellAtMarket(this Strategy strategy, decimal? volume = null) => CreateOrder(strategy, Sides.Sell, OrderTypes.Market, 0, volume);

		/// <summary>
		/// Register a market order that closes the position; null when flat.
		/// </summary>
		public static Order ClosePosition(this Strategy strategy, decimal slippage = 0)
		{
			if (strategy == null)
				throw new ArgumentNullException(nameof(strategy));

			var position = strategy.Position;

			if (position == 0)
				return null;

			var order = position > 0 ? strategy.SellAtMarket(position) : strategy.BuyAtMarket(-position);
			strategy.RegisterOrder(order);
			return order;
		}

		/// <summary>
		/// Set the strategy's candle manager.
		/// </summary>
		public static void SetCandleManager(this Strategy strategy, CandleManager candleManager)
		{
			if (strategy == null)
				throw new ArgumentNullException(nameof(strategy));

			_candleManagers.AddOrUpdate(strategy, candleManager);
		}

		/// <summary>
		/// The strategy's candle manager, or null.
		/// </summary>
		public static CandleManager GetCandleManager(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException(nameof(strategy));

			return _candleManagers.TryGetValue(strategy, out var manager) ? manager : null;
		}

		private static Order CreateOrder(Strategy strategy, Sides side, OrderTypes type, decimal price, decimal? volume)
		{
			if (strategy == null)
				throw new ArgumentNullException(nameof(strategy));

			return new Order
			{
				Security = strategy.Security,
				Portfolio = strategy.Portfolio,
				Direction = side,
				Type = type,
				Price = price,
				Volume = volume ?? strategy.Volume,
			};
		}
	}
}
