namespace StockSharp.Algo.PnL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;

	using StockSharp.Algo.Strategies;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// The basket profitability manager in a positions context.
	/// </summary>
	public abstract class BasketSecurityPnLManager : BasePnLManager
	{
		/// <summary>
		/// One position per instrument, created on its first trade; the dictionary's lock is held
		/// while trades are folded in and while PnL sums it.
		/// </summary>
		private readonly SynchronizedDictionary<Security, SecurityPosition> _positions = new SynchronizedDictionary<Security, SecurityPosition>();
		private DateTime _lastTime;
		private decimal _relatedValue;
		private TimeSpan _interval;

		/// <summary>
		/// Initializes a new instance of the <see cref="BasketSecurityPnLManager" />.
		/// </summary>
		protected BasketSecurityPnLManager()
		{
			Interval = TimeSpan.FromMinutes(1);
		}

		/// <summary>
		/// History of own trades.
		/// </summary>
		public abstract IEnumerable<MyTrade> Trades { get; }

		/// <summary>
		/// The profitability evaluation time interval.
		/// </summary>
		public TimeSpan Interval
		{
			get { return _interval; }
			set { _interval = value; }
		}

		/// <summary>
		/// Profitability.
		/// </summary>
		/// <remarks>
		/// The profit is determined by two component: the related value plus current profit by all securities.
		/// </remarks>
		public override decimal PnL
		{
			// Unrealized value is in price steps' terms scaled by MinStepPrice / MinStepSize; e.g.
			// step 10, step price 5 and unrealized 100 give 50.
			get { return RelatedValue + _positions.SyncGet(m => m.Sum(p => p.Key.MinStepPrice / p.Key.MinStepSize * p.Value.UnrealizedValue)); }
			set
			{
				// Setting PnL overwrites only the related value; the unrealized part is still
				// added on read.
				_relatedValue = value;
				RaisePnLChanged();
			}
		}

		/// <summary>
		/// The related value (commission, securities exchange etc.).
		/// </summary>
		public override decimal RelatedValue
		{
			get { return _relatedValue; }
		}

		/// <summary>
		/// Initialize manager.
		/// </summary>
		public override void Init()
		{
			OnNewMyTrades(Trades);
		}

		/// <summary>
		/// Process new trades.
		/// </summary>
		/// <param name="trades">New trades.</param>
		protected virtual void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			if (trades == null)
				throw new ArgumentNullException(nameof(trades));

			var tradePnLs = new Dictionary<MyTrade, decimal>();

			lock (_positions.SyncRoot)
			{
				// Realized value of each trade is scaled per instrument and accumulated into the
				// related value under the lock.
				this._relatedValue += trades
					.GroupBy(t => t.Order.Security)
					.Sum(g =>
					{
						var position = _positions.SafeAdd(g.Key, key => new SecurityPosition(key));

						return g.Sum(t =>
						{
							var pnl = g.Key.MinStepPrice / g.Key.MinStepSize * position.ProcessMyTrade(t);
							// A trade seen twice in one batch throws here, since the dictionary
							// refuses duplicate keys.
							tradePnLs.Add(t, pnl);
							return pnl;
						});
					});
			}

			// Events are raised after the lock is released so handlers cannot block other threads
			// on it.
			RaisePnLChanged();

			tradePnLs.ForEach(n => RaiseNewMyTrade(n.Key, n.Value));
		}

		/// <summary>
		/// Handle securities changing event.
		/// </summary>
		/// <param name="marketTime">The current time in the connection.</param>
		/// <param name="securities">The changed instruments.</param>
		protected virtual void OnSecuritiesChanged(DateTime marketTime, IEnumerable<Security> securities)
		{
			// Throttles notifications: calls earlier than the stored time are ignored, so at most
			// one refresh per Interval.
			if (marketTime < _lastTime)
				return;

			_lastTime = marketTime + Interval;
			RaisePnLChanged();
		}
	}
}
