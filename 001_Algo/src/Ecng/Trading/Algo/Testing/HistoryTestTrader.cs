/*
 * Replays stored trades and order-book snapshots for a backtest, one time step at a time. For each
 * step, OnGoto gets per-security histories covering the calendar days the step spans.
 * ExportContext builds these histories by loading each security-day from Storage into the shared
 * _cache and placing its records into one-second slots. BuildRange then collects the slots inside
 * the step, and ProcessData applies a recorded snapshot or has DepthGenerator synthesise one. The
 * _cache and _packages dictionaries are keyed by dates, and a background cleanup drops entries
 * older than the range being built.
 */
namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Trading.Algo.Storages;
	using Ecng.Trading.BusinessEntities;
	using Ecng.Common;

	using Wintellect.PowerCollections;

	/// <summary>
	/// Трейдер для работы с историческими данными.
	/// </summary>
	public class HistoryTestTrader : BaseTimeShiftTrader
	{
		private MarketDepthGenerator _depthGenerator;
		private int _dayCacheCount;
		private ITradingStorage _storage;

		/// <summary>
		/// Создать <see cref="HistoryTestTrader"/>.
		/// </summary>
		/// <param name="securitySettings">Настройка доступных инструментов для торгов.</param>
		/// <param name="portfolios">Доступные тестовые портфели.</param>
		/// <param name="storage">Хранилище торговой информации.</param>
		public HistoryTestTrader(IDictionary<Security, TimeSpan> securitySettings, IEnumerable<Portfolio> portfolios, ITradingStorage storage)
			: base(securitySettings, portfolios)
		{
			if (storage == null)
				throw new ArgumentNullException("storage");

			Storage = storage;

			// The limit is compared with the number of (security, day) entries in _cache, not with
			// distinct days, so it is reached sooner when many securities are traded.
			DayCacheCount = 10;
			DepthGenerator = new ByTrendMarketDepthGenerator();
		}

		/// <summary>
		/// Количество последних дней нахождения данных в памяти.
		/// </summary>
		public int DayCacheCount
		{
			get { return _dayCacheCount; }
			set { _dayCacheCount = value; }
		}

		/// <summary>
		/// Хранилище торговой информации.
		/// </summary>
		public ITradingStorage Storage
		{
			get { return _storage; }
			private set { _storage = value; }
		}

		/// <summary>
		/// Генератор биржевого стакана.
		/// </summary>
		public MarketDepthGenerator DepthGenerator
		{
			get { return _depthGenerator; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_depthGenerator = value;
			}
		}

		/// <summary>
		/// Переход во времени вперед.
		/// </summary>
		/// <param name="prevTime">Время, с которого следует начать переход.</param>
		/// <param name="currentTime">Время, на котором следует закончить переход и возвратить биржевые данные.</param>
		/// <returns>Сгенерированные со сдвигом (см. <see cref="TraderHelper.TimeShift"/>) новые котировки.</returns>
		public override IEnumerable<MarketDepth> OnGoto(DateTime prevTime, DateTime currentTime)
		{
			// Histories are cached per (from day, to day) pair, so successive steps inside the
			// same day reuse one set of slot arrays.
			var packages = GetPackages(prevTime, currentTime);

			var changedSecurities = new HashSet<Security>();
			var newTrades = new List<Trade>();
			var newDepths = new List<MarketDepth>();

			foreach (var package in packages)
			{
				var security = package.GetSecurity();
				var data = package.BuildRange(prevTime, currentTime);
				
				var lastTrade = data.GetTrades() != null ? data.GetTrades().LastOrDefault() : null;

				// LastTrade is changed only when trades fell inside this step; otherwise the
				// security keeps its earlier last trade and is not reported as changed.
				if (lastTrade != null)
				{
					security.LastTrade = lastTrade;
					
					changedSecurities.Add(security);
					newTrades.AddRange(data.GetTrades());
				}
				
				var depth = GetMarketDepth(security);

				// Best bid and ask are copied from the security's depth only after ProcessData
				// reports that the depth was updated or generated.
				if (ProcessData(security, data.GetDepths(), data.GetTrades()))
				{
					security.BestBid = depth.BestBid;
					security.BestAsk = depth.BestAsk;

					newDepths.Add(depth);
				}
			}

			// Trades are raised before quotes, and quotes before security changes.
			RaiseNewTrades(newTrades);
			RaiseQuotesChanged(newDepths);
			RaiseSecuritiesChanged(changedSecurities);

			return newDepths;
		}

		/// <summary>
		/// Обработать входящие данные.
		/// </summary>
		/// <param name="security">Данные по торгуемому инструменту.</param>
		/// <param name="depths">Биржевой стакан.</param>
		/// <param name="trades">Последние сделки.</param>
		/// <returns>True, значит данные можно обновить и возвратить trader-у. False, значит данные не пригодны для использования.</returns>
		protected virtual bool ProcessData(Security security, IEnumerable<MarketDepth> depths, IEnumerable<Trade> trades)
		{
			var curDepth = GetMarketDepth(security);
			var newDepth = depths == null ? null : depths.LastOrDefault();

			if (newDepth == null)
			{
				// Without a recorded snapshot, a book is generated only when the last trade has a
				// nonzero price and IsMarketDepthChangeRequired agrees; the trades are passed
				// newest first by Id.
				if (security.LastTrade.Price == 0 || !IsMarketDepthChangeRequired(curDepth))
					return false;

				DepthGenerator.Generate(curDepth, security, trades == null ? Enumerable.Empty<Trade>() : trades.OrderByDescending(t => t.Id));
			}
			else
			{
				// Only the last snapshot of the step is applied; earlier snapshots in the same
				// step are discarded.
				curDepth.Update(newDepth.Bids, newDepth.Asks, true);
			}

			return true;
		}

		private IEnumerable<SecurityHistory> GetPackages(DateTime prevTime, DateTime currentTime)
		{
			var context = new ExportContext
			{
				Trader = this,
				FromDate = prevTime.Date,
				ToDate = currentTime.Date,
			};

			// The key holds dates only, so steps at different times of the same day range share
			// one entry.
			return _packages.SafeAdd(new Pair<DateTime, DateTime>(context.FromDate, context.ToDate), context.BuildSecurityHistories);
		}

		private readonly SynchronizedDictionary<Pair<Security, DateTime>, DataSlot> _cache = new SynchronizedDictionary<Pair<Security, DateTime>, DataSlot>();
		private readonly SynchronizedDictionary<Pair<DateTime, DateTime>, SecurityHistory[]> _packages = new SynchronizedDictionary<Pair<DateTime, DateTime>, SecurityHistory[]>();

		#region class DataSlot

		private sealed class DataSlot
		{
			private IList<MarketDepth> _depths;
			private IList<Trade> _trades;

			public IList<MarketDepth> GetDepths()
			{
				return _depths;
			}

			public void SetDepths(IList<MarketDepth> depths)
			{
				_depths = depths;
			}

			public IList<Trade> GetTrades()
			{
				return _trades;
			}

			public void SetTrades(IList<Trade> trades)
			{
				_trades = trades;
			}
		}

		#endregion

		#region class SecurityHistory

		private sealed class SecurityHistory
		{
			private readonly DateTime _startTime;
			private readonly DataSlot[] _slots;
			private Security _security;

			public SecurityHistory(Security security, DateTime startTime, DateTime endTime)
			{
				if (security == null)
					throw new ArgumentNullException("security");

				SetSecurity(security);
				_startTime = startTime;
				// The end is moved to the last tick of ToDate so the slots cover that whole day.
				// For a single day, the span is 86399.9999999 s, which truncates to 86399, plus 1
				// gives 86400, so 86401 slots are allocated.
				endTime += TimeSpan.FromTicks(TimeSpan.TicksPerDay - 1);

				var diffSeconds = (int)(endTime - startTime).TotalSeconds + 1;

				_slots = new DataSlot[diffSeconds + 1];
				for (var i = 0; i <= diffSeconds; i++)
					_slots[i] = new DataSlot();
			}

			public Security GetSecurity()
			{
				return _security;
			}

			private void SetSecurity(Security security)
			{
				_security = security;
			}

			public void DistributeData(DataSlot data)
			{
				if (data == null)
					throw new ArgumentNullException("data");

				DataSlot slot;

				// Each record goes into the slot for the whole second since _startTime in which it
				// occurred; slot lists are created only on first use.
				foreach (var depth in data.GetDepths())
				{
					slot = this[depth.LastChangeTime];

					if (slot.GetDepths() == null)
						slot.SetDepths(new List<MarketDepth>());

					slot.GetDepths().Add(depth);
				}

				foreach (var trade in data.GetTrades())
				{
					slot = this[trade.Time];

					if (slot.GetTrades() == null)
						slot.SetTrades(new List<Trade>());

					slot.GetTrades().Add(trade);
				}
			}

			public DataSlot BuildRange(DateTime prevTime, DateTime currentTime)
			{
				if (prevTime > currentTime)
					throw new ArgumentOutOfRangeException("prevTime", currentTime, "prevTime={0} > currentTime={1}".Put(prevTime, currentTime));

				// The slot holding prevTime was already returned by the previous step, which ended
				// there, so collection starts one slot later. With prevTime 10:00:00 and
				// currentTime 10:00:05 on the start day, the indices are 36000 + 1 = 36001 through
				// 36005.
				var start = GetIndex(prevTime + TimeSpan.FromTicks(1)) + 1;
				var end = GetIndex(currentTime);

				var result = new DataSlot();
				result.SetDepths(new List<MarketDepth>());
				result.SetTrades(new List<Trade>());

				DataSlot slot;

				for (var i = start; i <= end; i++)
				{
					slot = _slots[i];

					if (slot.GetDepths() != null)
						result.GetDepths().AddRange(slot.GetDepths());

					if (slot.GetTrades() != null)
						result.GetTrades().AddRange(slot.GetTrades());
				}

				return result;
			}

			private DataSlot this[DateTime time]
			{
				get { return _slots[GetIndex(time)]; }
			}

			private int GetIndex(DateTime time)
			{
				// The cast truncates toward zero, so every time within the same second maps to one
				// slot.
				return (int)(time - _startTime).TotalSeconds;
			}
		}

		#endregion

		#region class ExportContext

		private sealed class ExportContext
		{
			public DateTime FromDate;
			public DateTime ToDate;
			public HistoryTestTrader Trader;

			public SecurityHistory[] BuildSecurityHistories(Pair<DateTime, DateTime> range)
			{
				var histories = new List<SecurityHistory>();

				foreach (var security in Trader.Securities)
				{
					var history = new SecurityHistory(security, FromDate, ToDate);

					for (var date = FromDate; date <= ToDate; date += TimeSpan.FromDays(1))
					{
						// Each security-day is loaded from Storage once and then shared by every
						// history whose range includes it.
						var slot = Trader._cache.SafeAdd(new Pair<Security, DateTime>(security, date), LoadDayData);
						history.DistributeData(slot);
					}

					histories.Add(history);
				}

				// Listeners are notified after histories for all securities have been filled.
				Trader.RaiseNewDataExported();

				return histories.ToArray();
			}

			public DataSlot LoadDayData(Pair<Security, DateTime> key)
			{
				// When the cache exceeds DayCacheCount, CleanupCaches runs on a separate thread
				// while loading continues.
				if (Trader._cache.Count > Trader.DayCacheCount)
					ThreadHelper.CreateThread(CleanupCaches, string.Empty, false);

				var safeDate = key.Second;
				// The day's last tick is used as the inclusive upper bound, so the load covers the
				// full calendar day.
				var endDate = safeDate + TimeSpan.FromTicks(TimeSpan.TicksPerDay - 1);

				var cachedData = new DataSlot();
				cachedData.SetTrades(new List<Trade>(Trader.Storage.LoadTrades(key.First, safeDate, endDate)));
				cachedData.SetDepths(new List<MarketDepth>(Trader.Storage.LoadMarketDepths(key.First, safeDate, endDate)));

				return cachedData;
			}

			public void CleanupCaches()
			{
				// Keys are copied under the lock before iterating, so removals do not disturb the
				// enumeration. For _packages, key.Second is the range's last day, so only ranges
				// ending before the current FromDate are dropped.
				foreach (var key in Trader._packages.SyncGet(d => d.Keys.ToArray()))
				{
					if (key.Second < FromDate)
						Trader._packages.Remove(key);
				}

				foreach (var key in Trader._cache.SyncGet(d => d.Keys.ToArray()))
				{
					if (key.Second < FromDate)
						Trader._cache.Remove(key);
				}
			}
		}

		#endregion
	}
}
