namespace StockSharp.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;

	using StockSharp.Algo.Strategies;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// Position manager for strategy, which base position value on own trades.
	/// </summary>
	public class StrategyPositionManager : BasePositionManager
	{
		/// <summary>
		/// Last matched volume seen per order, so repeated order updates add only the difference.
		/// </summary>
		private readonly SynchronizedDictionary<Order, decimal> _orders = new SynchronizedDictionary<Order, decimal>();
		private bool _byOrders;

		/// <summary>
		/// Initializes a new instance of the <see cref="StrategyPositionManager"/>.
		/// </summary>
		/// <param name="strategy">Strategy.</param>
		/// <param name="byOrders">The value indicating whether the position calculating by own trades should be used, otherwise position is calculated by orders.</param>
		public StrategyPositionManager(Strategy strategy, bool byOrders)
		{
			if (strategy == null)
				throw new ArgumentNullException(nameof(strategy));

			Strategy = strategy;
			_byOrders = byOrders;

			if (byOrders)
			{
				Strategy.OrderRegistered += ProcessOrder;
				Strategy.OrderChanged += ProcessOrder;
			}
			else
			{
				Strategy.NewMyTrades += ProcessNewMyTrades;
			}

			Strategy.ChildStrategies.Added += OnChildStrategyAdded;
			Strategy.ChildStrategies.ForEach(OnChildStrategyAdded);
		}

		/// <summary>
		/// If the value equals <see langword="true" />, the position value will be calculated according own trades.
		/// If the value equals <see langword="false" />, the position value will be calculated according to orders.
		/// </summary>
		public bool ByOrders
		{
			get { return _byOrders; }
		}

		/// <summary>
		/// All registered orders and own trades.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return Strategy.MyTrades; }
		}

		/// <summary>
		/// Strategy.
		/// </summary>
		public Strategy Strategy { get; }

		/// <summary>
		/// Process new order.
		/// </summary>
		/// <param name="order">Order.</param>
		public virtual void ProcessOrder(Order order)
		{
			// The delta is computed inside the dictionary's lock so concurrent updates of one
			// order are not counted twice.
			Position += _orders.SyncGet(c =>
			{
				var orderPosition = order.GetPosition();

				decimal oldValue;

				if (c.TryGetValue(order, out oldValue))
				{
					if (orderPosition != oldValue)
						c[order] = orderPosition;

					// E.g. stored 3 and now 5 adds 2; unchanged volume adds 0.
					return orderPosition - oldValue;
				}
				else
				{
					c.Add(order, orderPosition);

					return orderPosition;
				}
			});
		}

		private void OnChildStrategyAdded(Strategy strategy)
		{
			// A child's position is added once when attached; its later changes are not followed.
			if (strategy.PositionManager.Position != 0)
				Position += strategy.PositionManager.Position;
		}

		/// <summary>
		/// When tha manager is disposing, the event Disposed is called.
		/// </summary>
		protected override void DisposeManaged()
		{
			Strategy.ChildStrategies.Added -= OnChildStrategyAdded;

			if (ByOrders)
			{
				Strategy.OrderChanged -= ProcessOrder;
				Strategy.OrderRegistered -= ProcessOrder;
			}
			else
			{
				Strategy.NewMyTrades -= ProcessNewMyTrades;
			}

			base.DisposeManaged();
		}
	}
}
