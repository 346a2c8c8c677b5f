namespace Ecng.Trading.Algo.PnL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую прибыль-убыток по сделкам, отфильтрованным по инструменту.
	/// </summary>
	public class SecurityPnLManager : TraderPnLManager
	{
		private readonly SecurityPositionManager _positionManager;

		/// <summary>
		/// Создать <see cref="SecurityPnLManager"/>.
		/// </summary>
		/// <param name="security">Инструмент, для которого считается PnL.</param>
		public SecurityPnLManager(Security security)
			: base(security.Trader)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			Security = security;
			// The position manager uses the same security filter as the trades this class accepts.
			_positionManager = new SecurityPositionManager(security);
		}

		/// <summary>
		/// Позиции.
		/// </summary>
		public override IPositionManager PositionManager
		{
			get { return _positionManager; }
		}

		/// <summary>
		/// Все сделки по инструменту.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			// Init replays only the trader's trades for this security.
			get { return Trader.MyTrades.Filter(Security); }
		}

		/// <summary>
		/// Инструмент.
		/// </summary>
		public Security Security { get; private set; }

		/// <summary>
		/// Обработать новые сделки.
		/// </summary>
		/// <param name="trades">Сделки.</param>
		protected override void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// The trader's event delivers trades for all securities. Only trades whose order is
			// for this Security reach the base.
			base.OnNewMyTrades(trades.Where(trade => trade.Order.Security == Security));
		}
	}
}
