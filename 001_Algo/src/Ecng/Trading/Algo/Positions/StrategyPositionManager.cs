namespace Ecng.Trading.Algo.Positions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;

	using Ecng.Trading.Algo.Strategies;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую позицию по сделкам стратегии.
	/// </summary>
	public class StrategyPositionManager : BasePositionManager
	{
		/// <summary>
		/// Все сделки.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			// A snapshot is taken under the collection's lock, so Init does not enumerate it while
			// it changes.
			get { return Strategy.MyTrades.SyncGet(t => t.ToArray()); }
		}

		/// <summary>
		/// Стратегия.
		/// </summary>
		public Strategy Strategy { get; private set; }

		/// <summary>
		/// Создать <see cref="StrategyPositionManager"/>.
		/// </summary>
		/// <param name="strategy">Стратегия, для которой рассчитывается позиция.</param>
		public StrategyPositionManager(Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			Strategy = strategy;
			// Trades arriving before Init are counted live, and Init then adds the full history
			// again.
			Strategy.NewMyTrades += OnNewMyTrades;
		}

		/// <summary>
		/// Отписать события.
		/// </summary>
		protected override void DisposeManaged()
		{
			Strategy.NewMyTrades -= OnNewMyTrades;
			base.DisposeManaged();
		}
	}
}
