namespace StockSharp.Algo.PnL
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Algo.Strategies;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// The strategy profitability manager in a positions context.
	/// </summary>
	public class StrategyPnLManager : BasketSecurityPnLManager
	{
		private ITrader _trader;

		/// <summary>
		/// Initializes a new instance of the <see cref="StrategyPnLManager"/>.
		/// </summary>
		/// <param name="strategy">The strategy to be used for profitability control.</param>
		public StrategyPnLManager(Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException(nameof(strategy));

			Strategy = strategy;
			Strategy.NewMyTrades += OnNewMyTrades;
			Strategy.SecurityChanged += OnSecurityChanged;
			Strategy.TraderChanged += OnTraderChanged;
			Strategy.ChildStrategies.Added += OnChildStrategyAdded;
			Strategy.ChildStrategies.Removed += OnChildStrategyRemoved;
			// Children present before construction are attached as if just added.
			Strategy.ChildStrategies.ForEach(OnChildStrategyAdded);

			_trader = Strategy.Connector;
		}

		/// <summary>
		/// Strategy, for which profit it is necessary to calculate profitability.
		/// </summary>
		public Strategy Strategy { get; }

		/// <summary>
		/// History of strategy own trades.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return Strategy.MyTrades; }
		}

		private void OnChildStrategyAdded(Strategy strategy)
		{
			strategy.PnLManager.PnLChanged += RaisePnLChanged;

			// A child's current PnL is added once, through the setter, into this manager's related
			// value; later child changes only raise notifications and are not summed in again.
			if (strategy.PnLManager.PnL != 0)
				PnL += strategy.PnLManager.PnL;
		}

		private void OnChildStrategyRemoved(Strategy strategy)
		{
			// Removing a child does not subtract the PnL it contributed when added.
			strategy.PnLManager.PnLChanged -= RaisePnLChanged;
		}

		private void OnSecurityChanged()
		{
			// Without a connection there is no market time, so no refresh is raised.
			if (_trader != null)
				OnSecuritiesChanged(_trader.MarketTime, new[] { Strategy.Security });
		}

		private void OnTraderChanged()
		{
			// Kept current so security changes use the strategy's present connection.
			_trader = Strategy.Connector;
		}

		/// <summary>
		/// When tha manager is disposing, the event Disposed is called.
		/// </summary>
		protected override void DisposeManaged()
		{
			Strategy.TraderChanged -= OnTraderChanged;

			Strategy.ChildStrategies.Added -= OnChildStrategyAdded;
			Strategy.ChildStrategies.Removed -= OnChildStrategyRemoved;
			Strategy.ChildStrategies.ForEach(OnChildStrategyRemoved);

			Strategy.NewMyTrades -= OnNewMyTrades;
			Strategy.SecurityChanged -= OnSecurityChanged;
			base.DisposeManaged();
		}
	}
}
