namespace Ecng.Trading.Algo.Latency
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Рассчитывает задержку.
	/// </summary>
	public interface ILatencyManager
	{
	}

	/// <summary>
	/// Рассчитывает задержку заявок шлюза.
	/// </summary>
	public class TraderLatencyManager : BaseLatencyManager
	{
		/// <summary>
		/// Создать <see cref="TraderLatencyManager"/>.
		/// </summary>
		/// <param name="trader">Шлюз, задержку заявок которого нужно рассчитывать.</param>
		public TraderLatencyManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			Trader = trader;
			Trader.OrdersChanged += OnOrdersChanged;
		}

		/// <summary>
		/// Шлюз, задержку заявок которого рассчитывает менеджер.
		/// </summary>
		public ITrader Trader { get; private set; }

		/// <summary>
		/// Заявки шлюза.
		/// </summary>
		public override IEnumerable<Order> Orders
		{
			get { return Trader.Orders; }
		}

		/// <summary>
		/// Отписаться от событий шлюза.
		/// </summary>
		protected override void DisposeManaged()
		{
			Trader.OrdersChanged -= OnOrdersChanged;
			base.DisposeManaged();
		}
	}
}
