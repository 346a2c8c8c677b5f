namespace Ecng.Trading.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую позицию по сделкам, отфильтрованным по инструменту.
	/// </summary>
	public class SecurityPositionManager : TraderPositionManager
	{
		/// <summary>
		/// Все сделки по инструменту.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return Trader.MyTrades.Filter(Security); }
		}

		/// <summary>
		/// Инструмент.
		/// </summary>
		public Security Security { get; private set; }

		/// <summary>
		/// Создать <see cref="SecurityPositionManager"/>.
		/// </summary>
		/// <param name="security">Инструмент, для которого считается позиция.</param>
		public SecurityPositionManager(Security security)
			: base(security.Trader)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			Security = security;
		}

		/// <summary>
		/// Обработать новые сделки.
		/// </summary>
		/// <param name="trades">Сделки.</param>
		protected override void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// The trader reports trades for every security; only this security's trades are added.
			base.OnNewMyTrades(trades.Filter(Security));
		}
	}
}
