/*
 * Builds candles from trade batches and reports them through events. Each registered series is a
 * CandleSeriesToken stored in _candles under its candle type, security and argument, and each
 * candle type needs a factory in _factories, four of which the constructor registers. Trades
 * raised by Source reach OnSourceNewTrades, which locks, groups them by security and hands them to
 * each matching token along with its factory. The internal generic ProcessCandles folds trades
 * into a series' current candle, links each trade to its candle in Source, and then raises
 * NewCandles, CandlesChanged and CandlesFinished.
 */
namespace Ecng.Trading.Algo.Candles
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.ComponentModel;

	using Ecng.Trading.BusinessEntities;

	using Wintellect.PowerCollections;

	#endregion

	public class CandleManager : Disposable, ICandleManager
	{
		#region Private Fields

		/// <summary>
		/// Two-way map between a series key (candle type, security, argument) and its token: key
		/// lookups serve GetCandlesByArg, and value lookups serve IsCandlesRegistered and
		/// UnRegisterCandles.
		/// </summary>
		private readonly SynchronizedPairSet<Triple<Type, Security, object>, CandleToken> _candles = new SynchronizedPairSet<Triple<Type, Security, object>, CandleToken>();
		/// <summary>
		/// Factories are stored as object because each CandleFactory has a different candle type
		/// argument, so one dictionary can hold them all.
		/// </summary>
		private readonly SynchronizedDictionary<Type, object> _factories = new SynchronizedDictionary<Type, object>();
		/// <summary>
		/// Serializes whole trade batches so two batches never update the same current candle at
		/// once.
		/// </summary>
		private readonly object _lock = new object();

		/// <summary>
		/// True only when this manager built its own source from a trader, so DisposeManaged knows
		/// it owns that source.
		/// </summary>
		private readonly bool _needDispose;
		private Action<CandleToken, IEnumerable<Candle>> _newCandles;
		private Action<CandleToken, IEnumerable<Candle>> _candlesChanged;
		private Action<CandleToken, IEnumerable<Candle>> _candlesFinished;
		private Action<Exception> _processDataError;

		#endregion

		#region Public Constructors

		/// <summary>
		/// The chained constructor runs first, so the source is subscribed and the factories are
		/// registered before the ownership flag is set.
		/// </summary>
		public CandleManager(ITrader trader)
			: this(new ParallelTraderCandleSource(trader))
		{
			_needDispose = true;
		}

		#endregion

		/// <summary>
		/// Replacing one of the four default factories requires UnRegisterCandleFactory first,
		/// because RegisterCandleFactory rejects a second factory for the same candle type.
		/// </summary>
		public CandleManager(ICandleSource source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			Source = source;
			Source.NewTrades += OnSourceNewTrades;

			RegisterCandleFactory(new TimeFrameCandleFactory());
			RegisterCandleFactory(new VolumeCandleFactory());
			RegisterCandleFactory(new TickCandleFactory());
			RegisterCandleFactory(new RangeCandleFactory());
		}

		#region ICandleManager Members

		public ICandleSource Source { get; private set; }

		public IEnumerable<CandleToken> Tokens
		{
			get
			{
				// Returns an array snapshot taken under the set's sync, so a caller can enumerate
				// it while series are being registered or removed.
				return _candles.SyncGet(a => a.Values.ToArray());
			}
		}

		public virtual event Action<CandleToken, IEnumerable<Candle>> NewCandles
		{
			add { _newCandles += value; }
			remove { _newCandles -= value; }
		}

		public virtual event Action<CandleToken, IEnumerable<Candle>> CandlesChanged
		{
			add { _candlesChanged += value; }
			remove { _candlesChanged -= value; }
		}

		public virtual event Action<CandleToken, IEnumerable<Candle>> CandlesFinished
		{
			add { _candlesFinished += value; }
			remove { _candlesFinished -= value; }
		}

		public virtual event Action<Exception> ProcessDataError
		{
			add { _processDataError += value; }
			remove { _processDataError -= value; }
		}

		public IEnumerable<Trade> GetTrades(Candle candle)
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			return Source.GetTrades(candle);
		}

		public bool IsCandlesRegistered(CandleToken token)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			return _candles.ContainsValue(token);
		}

		/// <summary>
		/// Removing a factory while its series stay registered makes the next batch throw in
		/// ProcessCandles, and that error surfaces only through ProcessDataError.
		/// </summary>
		public void RegisterCandleFactory<TCandle>(CandleFactory<TCandle> candleFactory) where TCandle : Candle
		{
			if (candleFactory == null)
				throw new ArgumentNullException("candleFactory");
			if (IsCandleFactoryRegistered<TCandle>())
				throw new ArgumentException("CandleFactory for '{0}' is already registered.".Put(typeof(TCandle)));

			_factories.Add(typeof(TCandle), candleFactory);
		}

		public void UnRegisterCandleFactory<TCandle>() where TCandle : Candle
		{
			_factories.Remove(typeof(TCandle));
		}

		public bool IsCandleFactoryRegistered<TCandle>() where TCandle : Candle
		{
			return _factories.ContainsKey(typeof(TCandle));
		}

		public bool IsCandlesRegistered<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new()
		{
			return GetCandlesByArg<TCandle, TArg>(security, arg) != null;
		}

		/// <summary>
		/// The duplicate check runs before the factory check, so a series that is already
		/// registered reports that error even if its factory has since been removed.
		/// </summary>
		public CandleToken RegisterCandles<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new()
		{
			if (security == null)
				throw new ArgumentNullException("security");
			if (IsCandlesRegistered<TCandle, TArg>(security, arg))
				throw new ArgumentException("Candles already registered.");

			if (!IsCandleFactoryRegistered<TCandle>())
				throw new ArgumentException("CandleFactory for '{0}' isn't registered.".Put(typeof(TCandle)));

			return CreateCandles<TCandle, TArg>(security, arg);
		}

		/// <summary>
		/// OnSourceNewTrades rereads Tokens for every batch, so a removed token gets no trades from
		/// the next batch onward.
		/// </summary>
		public void UnRegisterCandles(CandleToken token)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			_candles.RemoveByValue(token);
		}

		/// <summary>
		/// Matches only a candle whose Time equals time exactly, and returns the first one stored
		/// there, or null if the series isn't registered or has no candle at that time.
		/// </summary>
		public TimeFrameCandle GetTimeFrameCandle(Security security, TimeSpan timeFrame, DateTime time)
		{
			return GetCandleByArg<TimeFrameCandle, TimeSpan>(security, timeFrame, time);
		}

		/// <summary>
		/// An unregistered series gives a null token, and GetLastCandle(CandleToken) then throws
		/// ArgumentNullException.
		/// </summary>
		public TCandle GetLastCandle<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new()
		{
			return (TCandle)GetLastCandle(GetCandlesByArg<TCandle, TArg>(security, arg));
		}

		public Candle GetLastCandle(CandleToken token)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			return token.GetCandle();
		}

		public IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, Range<DateTime> timeRange)
			where TCandle : Candle, new()
		{
			if (timeRange == null)
				throw new ArgumentNullException("timeRange");

			return GetCandles<TCandle, TArg>(security, arg, candles =>
				candles.Where(p => timeRange.Contains(p.Key)).SelectMany(p => p.Value).OrderBy(c => c.Time).ToArray());
		}

		/// <summary>
		/// Takes the newest candleCount distinct times, not candles, then sorts ascending. With
		/// times 10:00, 10:05 and 10:10 and a count of 2, it returns the candles at 10:05 and
		/// 10:10, and more than two if several share a time. A count of zero gives an empty array.
		/// </summary>
		public IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg, int candleCount)
			where TCandle : Candle, new()
		{
			if (candleCount < 0)
				throw new ArgumentOutOfRangeException("candleCount");

			return GetCandles<TCandle, TArg>(security, arg, candles =>
				candles.OrderByDescending(p => p.Key).Take(candleCount).SelectMany(p => p.Value).OrderBy(c => c.Time).ToArray());
		}

		/// <summary>
		/// Runs the selector under the container's own sync so it sees a consistent snapshot, and
		/// returns an empty array for a series that isn't registered.
		/// </summary>
		private IEnumerable<TCandle> GetCandles<TCandle, TArg>(Security security, TArg arg,
			Func<SynchronizedMultiDictionary<DateTime, TCandle>, IEnumerable<TCandle>> items)
			where TCandle : Candle, new()
		{
			if (security == null)
				throw new ArgumentNullException("security");

			if (items == null)
				throw new ArgumentNullException("items");

			var container = GetCandlesByArg<TCandle, TArg>(security, arg);

			if (container == null)
				return new TCandle[] { };

			return container.GetCandlesByDate().SyncGet(items);
		}

		private TCandle GetCandleByArg<TCandle, TArg>(Security security, TArg arg, DateTime time) where TCandle : Candle, new()
		{
			if (security == null)
				throw new ArgumentNullException("security");

			var container = GetCandlesByArg<TCandle, TArg>(security, arg);
			if (container == null)
				return default(TCandle);

			var candles = container.GetCandlesByDate().TryGetValue(time);
			if (candles == null)
				return default(TCandle);

			return candles.FirstOrDefault();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Unsubscribes before anything else so no batch arrives during disposal, and disposes the
		/// source only when this manager created it.
		/// </summary>
		protected override void DisposeManaged()
		{
			Source.NewTrades -= OnSourceNewTrades;

			if (_needDispose)
			{
				((TraderCandleSource)Source).Dispose();
			}

			base.DisposeManaged();
		}

		#endregion

		/// <summary>
		/// The null check sits outside the try, so a null batch throws to the source, while any
		/// later failure goes to ProcessDataError instead.
		/// </summary>
		private void OnSourceNewTrades(IEnumerable<Trade> trades)
		{
			if (trades == null)
				throw new ArgumentNullException("trades");

			try
			{
				lock (_lock)
				{
					var tokens = Tokens;

					// Non-native tokens are first fed the source's full trade list and then
					// touched with false. After that, every token, non-native ones included, gets
					// the new batch.
					var nonNative = tokens.Where(a => a.IsNonNative);
					if (nonNative.Count() > 0)
					{
						ProcessCandles(nonNative, Source.Trades);

						nonNative.ForEach(a => a.Touch(false));
					}

					ProcessCandles(tokens, trades);
				}
			}
			catch (Exception ex)
			{
				_processDataError.SafeInvoke(ex);
			}
		}

		private void ProcessCandles(IEnumerable<CandleToken> tokens, IEnumerable<Trade> trades)
		{
			if (tokens == null)
				throw new ArgumentNullException("tokens");

			// Returns early on an empty batch, before grouping or looking up any factory.
			if (trades.Count() == 0)
				return;

			foreach (var pair in trades.GroupBy(t => t.Security))
			{
				var security = pair.Key;
				// Trades are grouped per security and routed to every series of that security.
				foreach (var token in tokens.Where(b => b.Security == security))
				{
					var factory = _factories.TryGetValue(token.CandleType);
					if (factory == null)
						throw new ArgumentException("CandleFactory for '{0}' isn't registered.".Put(token.CandleType), "tokens");

					// Trades go in ascending Id order, so candle boundaries follow trade sequence
					// even if a batch arrives unordered.
					token.ProcessTrades(factory, pair.OrderBy(t => t.Id));
				}
			}
		}

		/// <summary>
		/// For each trade, the current candle is first tested and closed if the factory says it is
		/// finished; then a new candle is started or the open one is updated. changedCandles holds
		/// candles created in this batch, so they are reported only as new. For example, with open
		/// candle A: t1 updates A, t2 finishes A and opens B, and t3 updates B, giving NewCandles
		/// [B], CandlesChanged [A] and CandlesFinished [A].
		/// </summary>
		internal void ProcessCandles<TCandle, TArg>(CandleSeriesToken<TCandle, TArg> container,
			CandleFactory<TCandle> factory, IEnumerable<Trade> trades)
			where TCandle : Candle, new()
		{
			if (container == null)
				throw new ArgumentNullException("container");

			if (factory == null)
				throw new ArgumentNullException("factory");

			if (trades == null)
				throw new ArgumentNullException("trades");

			var newCandles = new List<Candle>();
			var changedCandles = new HashSet<Candle>();
			var newChangedCandles = new HashSet<Candle>();
			var finishedCandles = new List<Candle>();

			foreach (var trade in trades)
			{
				if (container.GetCurrentCandle() != null)
				{
					if (factory.IsCandleFinished(container, container.GetCurrentCandle(), trade))
					{
						finishedCandles.Add(container.GetCurrentCandle());
						container.SetCurrentCandle(null);
					}
				}

				if (container.GetCurrentCandle() == null)
				{
					container.SetCurrentCandle(CreateCandle(factory.CreateNewCandle(container, trade), trade));
					// Indexing the candle by its Time at creation is what the time-based
					// GetCandles and GetTimeFrameCandle overloads read later.
					container.GetCandlesByDate().Add(container.GetCurrentCandle().Time, container.GetCurrentCandle());

					changedCandles.Add(container.GetCurrentCandle());
					newCandles.Add(container.GetCurrentCandle());
				}
				else
				{
					var candle = container.GetCurrentCandle();
					UpdateCandle(candle, trade);

					if (!changedCandles.Contains(candle))
						newChangedCandles.Add(candle);
				}

				// Links the trade to the candle it landed in, which is what GetTrades(candle)
				// returns later.
				Source.AddTrade(container.GetCurrentCandle(), trade);
			}

			RaiseNewCandles(container, newCandles);
			RaiseCandlesChanged(container, newChangedCandles);
			RaiseCandlesFinished(container, finishedCandles);
		}

		/// <summary>
		/// Seeds every price field and every volume field from the one trade, so a one-trade candle
		/// has open, high, low and close all equal.
		/// </summary>
		private static TCandle CreateCandle<TCandle>(TCandle candle, Trade trade) where TCandle : Candle
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			if (trade == null)
				throw new ArgumentNullException("trade");

			candle.Security = trade.Security;

			candle.OpenPrice = trade.Price;
			candle.ClosePrice = trade.Price;
			candle.LowPrice = trade.Price;
			candle.HighPrice = trade.Price;
			candle.TotalPrice = trade.Price;

			candle.OpenVolume = trade.Volume;
			candle.CloseVolume = trade.Volume;
			candle.LowVolume = trade.Volume;
			candle.HighVolume = trade.Volume;
			candle.TotalVolume = trade.Volume;

			return candle;
		}

		/// <summary>
		/// TotalPrice sums trade prices, so prices 10, 12 and 9 give open 10, high 12, low 9, close
		/// 9 and total 31. The volume fields are the min, max and last of single-trade volumes, so
		/// volumes 5, 3 and 7 give low 3, high 7, close 7 and total 15.
		/// </summary>
		private static void UpdateCandle<T>(T candle, Trade trade) where T : Candle
		{
			if (candle == null)
				throw new ArgumentNullException("candle");

			if (trade == null)
				throw new ArgumentNullException("trade");

			candle.LowPrice = MathHelper.Min(candle.LowPrice, trade.Price);
			candle.HighPrice = MathHelper.Max(candle.HighPrice, trade.Price);
			candle.ClosePrice = trade.Price;
			candle.TotalPrice = candle.TotalPrice + trade.Price;

			candle.LowVolume = MathHelper.Min(candle.LowVolume, trade.Volume);
			candle.HighVolume = MathHelper.Max(candle.HighVolume, trade.Volume);
			candle.CloseVolume = trade.Volume;
			candle.TotalVolume = candle.TotalVolume + trade.Volume;
		}

		/// <summary>
		/// Only a non-empty set is raised. The method is protected virtual, so a subclass can
		/// intercept it; the same holds for the two raise methods below.
		/// </summary>
		protected virtual void RaiseNewCandles(CandleToken token, IEnumerable<Candle> candles)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			if (candles == null)
				throw new ArgumentNullException("candles");

			if (candles.Count() > 0)
			{
				_newCandles.SafeInvoke(token, candles);
			}
		}

		protected virtual void RaiseCandlesChanged(CandleToken token, IEnumerable<Candle> candles)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			if (candles == null)
				throw new ArgumentNullException("candles");

			if (candles.Count() > 0)
			{
				_candlesChanged.SafeInvoke(token, candles);
			}
		}

		protected virtual void RaiseCandlesFinished(CandleToken token, IEnumerable<Candle> candles)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			if (candles == null)
				throw new ArgumentNullException("candles");

			if (candles.Count() > 0)
			{
				_candlesFinished.SafeInvoke(token, candles);
			}
		}

		/// <summary>
		/// The token gets this manager as a back reference and is stored under the same key that
		/// GetCandlesByArg builds.
		/// </summary>
		private CandleSeriesToken<TCandle, TArg> CreateCandles<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new()
		{
			var container = new CandleSeriesToken<TCandle, TArg>(this, security, arg);

			_candles.Add(new Triple<Type, Security, object>(typeof(TCandle), security, arg), container);

			return container;
		}

		/// <summary>
		/// Callers treat a null result as "series not registered".
		/// </summary>
		private CandleSeriesToken<TCandle, TArg> GetCandlesByArg<TCandle, TArg>(Security security, TArg arg) where TCandle : Candle, new()
		{
			return (CandleSeriesToken<TCandle, TArg>)_candles.TryGetValue(new Triple<Type, Security, object>(typeof(TCandle), security, arg));
		}
	}
}
