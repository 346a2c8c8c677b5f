namespace Ecng.Trading.Algo.PnL
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую прибыль-убыток по сделкам стратегии.
	/// </summary>
	public class StrategyPnLManager : BasePnLManager
	{
		private readonly StrategyPositionManager _positionManager;

		/// <summary>
		/// Создать <see cref="StrategyPnLManager"/>.
		/// </summary>
		/// <param name="strategy">Стратегия, для которой рассчитывается PnL.</param>
		public StrategyPnLManager(Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			Strategy = strategy;
			// OnNewMyTrades is subscribed before Init runs, so a trade arriving in between may be
			// counted twice.
			Strategy.NewMyTrades += OnNewMyTrades;

			_positionManager = new StrategyPositionManager(strategy);
		}

		/// <summary>
		/// Позиции.
		/// </summary>
		public override IPositionManager PositionManager
		{
			get { return _positionManager; }
		}

		/// <summary>
		/// Все сделки.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			// This collection feeds the history replayed by Init.
			get { return Strategy.MyTrades; }
		}

		/// <summary>
		/// Стратегия.
		/// </summary>
		public Strategy Strategy { get; private set; }

		/// <summary>
		/// Отписать события.
		/// </summary>
		protected override void DisposeManaged()
		{
			// Unsubscribing drops the strategy's reference to this manager, which otherwise keeps
			// it alive.
			Strategy.NewMyTrades -= OnNewMyTrades;
			base.DisposeManaged();
		}
	}
}
