namespace StockSharp.Algo.Candles
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.BusinessEntities;

	using Wintellect.PowerCollections;

	/// <summary>
	/// Класс, формирующий свечи из значений <see cref="ICandleBuilderSource.NewValues"/>.
	/// </summary>
	public class CandleBuilder : Disposable, ICandleSource
	{
		private bool _firstInit;

		/// <summary>
		/// Создать <see cref="CandleBuilder"/>.
		/// </summary>
		public CandleBuilder()
			: this(new CandleBuilderContainer())
		{
		}

		/// <summary>
		/// Создать <see cref="CandleBuilder"/>.
		/// </summary>
		/// <param name="container">Контейнер значений.</param>
		public CandleBuilder(ICandleBuilderContainer container)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			var factories = new RecursiveSynchronizedCollection(this);

			factories.AddRange(new ICandleFactory[]
			{
				new TimeFrameCandleFactory(),
				new VolumeCandleFactory(),
				new TickCandleFactory(),
				new RangeCandleFactory(),
				new PnFCandleFactory(),
			});

			Factories = factories;

			Sources = new SourceRecursiveSynchronizedCollection(this);

			Container = container;
			NonTradingDealType = NonTradingDealTypes.Ignore;
		}

		/// <summary>
		/// Создать <see cref="CandleBuilder"/>.
		/// </summary>
		/// <param name="trader">Транзакционная система, на основании которой строятся свечи.</param>
		public CandleBuilder(ITrader trader)
			: this(new TradeCandleBuilderSource(trader))
		{
		}

		/// <summary>
		/// Создать <see cref="CandleBuilder"/>.
		/// </summary>
		/// <param name="source">Построитель свечек на основании <see cref="ITrader.NewTrade"/>.</param>
		public CandleBuilder(ICandleBuilderSource source)
			: this()
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			Sources.Add(source);
		}

		private readonly SynchronizedDictionary<Security, SynchronizedList<CandleToken>> _securityTokens = new SynchronizedDictionary<Security, SynchronizedList<CandleToken>>();

		/// <summary>
		/// Источники данных.
		/// </summary>
		public ICandleBuilderSourceList Sources { get; }

		/// <summary>
		/// Метод построения свечек.
		/// </summary>
		public ICandleFactoryList Factories { get; }

		/// <summary>
		/// Контейнер значений.
		/// </summary>
		public ICandleBuilderContainer Container { get; }

		private readonly SynchronizedPairSet<Triple<Type, Security, object>, CandleToken> _tokenSource = new SynchronizedPairSet<Triple<Type, Security, object>, CandleToken>();

		/// <summary>
		/// Все свечи.
		/// </summary>
		public IEnumerable<CandleToken> Tokens
		{
			get { return _tokenSource.SyncGet(d => d.Values.ToArray()); }
		}

		/// <summary>
		/// Выполнять ли начальную обработку при регистрации синхронно.
		/// </summary>
		public bool IsSyncRegister { get; set; }

		/// <summary>
		/// Способ обработки сделок вне торгового времени.
		/// </summary>
		public NonTradingDealTypes NonTradingDealType { get; set; }

		private readonly object _syncRoot = new object();

		/// <summary>
		/// Начало построения данных.
		/// </summary>
		public virtual event Action<CandleToken, IEnumerable<Candle>> NewCandles;

		/// <summary>
		/// Обновление данных.
		/// </summary>
		public virtual event Action<CandleToken, IEnumerable<Candle>> CandlesChanged;

		/// <summary>
		/// Завершение построения данных.
		/// </summary>
		public virtual event Action<CandleToken, IEnumerable<Candle>> CandlesFinished;

		/// <summary>
		/// Ошибка обработки новых данных.
		/// </summary>
		public virtual event Action<Exception> ProcessDataError;

		/// <summary>
		/// Получить свечу <see cref="CandleToken"/> для построения свечей. Если свеча отсутствует возвращается <see langword="null"/>.
		/// </summary>
		/// <param name="candleType">Тип свечи.</param>
		/// <param name="security">Инструмент.</param>
		/// <param name="arg">Дополнительный параметр, для инициализации <see cref="Candle.Arg"/>.</param>
		/// <returns>Токен свечи.</returns>
		public CandleToken GetToken(Type candleType, Security security, object arg)
		{
			if (candleType == null)
				throw new ArgumentNullException(nameof(candleType));

			return _tokenSource.TryGetValue(new Triple<Type, Security, object>(candleType, security, arg));
		}

		/// <summary>
		/// Поддерживается ли построение свечи указанного типа.
		/// </summary>
		/// <param name="candleType">Тип свечи.</param>
		/// <param name="security">Инструмент.</param>
		/// <param name="arg">Дополнительный параметр, для инициализации <see cref="Candle.Arg"/>.</param>
		/// <returns><see langword="true"/>, если построение свечи с указанным типом поддерживается.</returns>
		public bool IsSupport(Type candleType, Security security, object arg)
		{
			return true;
		}

		/// <summary>
		/// Начать построение свечей.
		/// </summary>
		/// <param name="candleType">Тип свечи.</param>
		/// <param name="security">Инструмент.</param>
		/// <param name="arg">Дополнительный параметр, для инициализации <see cref="Candle.Arg"/>.</param>
		/// <returns>Токен свечи.</returns>
		public CandleToken Register(Type candleType, Security security, object arg)
		{
			return RegisterInternal(candleType, security, arg);
		}

		/// <summary>
		/// Остановить построение свечей.
		/// </summary>
		/// <param name="token">Токен свечи.</param>
		public void UnRegister(CandleToken token)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			lock (_syncRoot)
			{
				// Only a registered token can be removed; an unknown token raises ArgumentException.
				if (!_tokenSource.RemoveByValue(token))
					throw new ArgumentException(LocalizedStrings.Str2156, nameof(token));

				var secTokens = _securityTokens[token.Security];
				secTokens.Remove(token);

				// Sources stop delivering an instrument's data only when its last token is removed.
				if (secTokens.Count == 0)
				{
					_securityTokens.Remove(token.Security);

					Sources.SyncDo(d => d.ForEach(s => s.UnRegister(token.Security)));
				}
			}
		}

		private CandleToken RegisterInternal(Type candleType, Security security, object arg)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			// Only one token may exist per candle type, instrument and argument.
			if (GetToken(candleType, security, arg) != null)
				throw new ArgumentException(LocalizedStrings.Str2157);

			var factory = Factories[candleType];

			if (factory == null)
				throw new ArgumentException(LocalizedStrings.Str2158Params.Put(candleType));

			// Each token gets its own factory clone, so state held by a factory is not shared
			// between tokens of the same candle type.
			factory = factory.Clone();

			var token = factory.CreateToken(security, arg);
			token.Factory = factory;
			token.Source = this;

			// Registration and processing share _syncRoot, so a token is added either fully before
			// or fully after a batch is processed.
			lock (_syncRoot)
			{
				_firstInit = true;
				_tokenSource.Add(new Triple<Type, Security, object>(token.CandleType, token.Security, token.Arg), token);

				// Sources are asked to deliver data for an instrument only when its first token is
				// added.
				_securityTokens.SafeAdd(token.Security, k =>
				{
					Sources.SyncDo(d => d.ForEach(s => s.Register(k)));
					return new SynchronizedList<CandleToken>();
				}).Add(token);
			}

			// An empty batch still triggers the replay of stored values for the new token.
			void BeginProcess()
			{
				ProcessValues(Enumerable.Empty<ICandleBuilderSourceValue>());
			}

			var action = (Action)BeginProcess;

			// With IsSyncRegister off, the replay runs on its own thread and Register returns
			// before history candles are raised.
			if (IsSyncRegister)
				action();
			else
				ThreadingHelper.Thread(action).Launch();

			return token;
		}

		/// <summary>
		/// Обработать новые маркеры.
		/// </summary>
		/// <param name="markets">Новые маркеры.</param>
		private void ProcessValues(IEnumerable<ICandleBuilderSourceValue> markets)
		{
			if (markets == null)
				throw new ArgumentNullException(nameof(markets));

			try
			{
				// Values are stored before processing so a later registration can replay them.
				Container.AddValues(markets);

				var firstInit = new Dictionary<CandleToken, List<Candle>>();
				var changed = new Dictionary<CandleToken, List<Candle>>();
				var finished = new Dictionary<CandleToken, List<Candle>>();

				lock (_syncRoot)
				{
					// After a new registration, time-frame tokens are replayed over every value
					// kept in Container so their history is built; other tokens only see the
					// current batch.
					if (_firstInit)
					{
						// TimeFrame свечи в первую очередь

						_firstInit = false;
						var firstTokens = Tokens
							.Where(t => t.IsTimeFrame);

						ProcessSecurityTokens(GetBySecurity(firstTokens), Container.Values, firstInit, changed, finished);

						// обрабатываем остальные свечи
						ProcessSecurityTokens(GetBySecurity(Tokens.Where(t => !t.IsTimeFrame)), markets, firstInit, changed, finished);

						// Clearing IsTimeFrame keeps these tokens out of the replay the next time
						// a registration sets _firstInit.
						foreach (var token in firstTokens)
							token.IsTimeFrame = false;
					}
					else
						ProcessSecurityTokens(_securityTokens, markets, firstInit, changed, finished);
				}

				// Events are raised outside the lock and in a fixed order: started, then changed,
				// then finished, for all tokens of the batch.
				foreach (var tokenValue in firstInit)
				{
					RaiseNewCandles(tokenValue.Key, tokenValue.Value);
				}

				foreach (var tokenValue in changed)
				{
					RaiseCandlesChanged(tokenValue.Key, tokenValue.Value);
				}

				foreach (var tokenValue in finished)
				{
					RaiseCandlesFinished(tokenValue.Key, tokenValue.Value);
				}
			}
			catch (Exception excp)
			{
				RaiseProcessDataError(excp);
			}
		}

		private void ProcessSecurityTokens(IDictionary<Security, SynchronizedList<CandleToken>> securityTokens, IEnumerable<ICandleBuilderSourceValue> markets, IDictionary<CandleToken, List<Candle>> firstInit, IDictionary<CandleToken, List<Candle>> changed, IDictionary<CandleToken, List<Candle>> finished)
		{
			if (securityTokens == null)
				throw new ArgumentNullException(nameof(securityTokens));

			// перебираем пачку маркетов
			foreach (var marketsBySecGroup in markets.GroupBy(m => m.Security))
			{
				var security = marketsBySecGroup.Key;

				// Values for instruments with no registered tokens are skipped.
				var tokens = securityTokens.TryGetValue(security);
				if (tokens == null)
					continue;

				IEnumerable<ICandleBuilderSourceValue> messages = marketsBySecGroup.ToArray();

				var basket = security as BasketSecurity;
				if (basket != null)
					messages = ProcessBasketSecurity(basket, messages);

				// перебираем для инструмента все свечи
				foreach (var token in tokens)
				{
					// SafeAdd creates the per-token lists even when nothing is produced; the Raise
					// methods skip empty lists.
					var list = firstInit.SafeAdd(token);
					var processedCandles = new HashSet<Candle>();
					var startedCandles = new HashSet<Candle>();
					var changedCandles = changed.SafeAdd(token);
					var finishedCandles = finished.SafeAdd(token);

					var factory = token.GetFactory();

					if (factory == null)
						throw new ArgumentException(LocalizedStrings.Str2159Params.Put(token.CandleType), nameof(securityTokens));

					// перебираем конкретную свечу
					foreach (var msg in messages)
					{
						if (!security.Board.Exchange.IsTradeTime(msg.Time))
						{
							switch (NonTradingDealType)
							{
								case NonTradingDealTypes.Ignore:
									continue;
								// Include moves an out-of-hours trade to the nearest edge of the
								// working day: before the first period it gets the first period's
								// start, after the last period it gets one second before that
								// period's end, e.g. end 18:45:00 gives 18:44:59. Times between
								// periods are left as they are.
								case NonTradingDealTypes.Include:
								{
									var workingTime = security.Board.Exchange.WorkingTime.Times;

									// With no working periods there is no edge to move to, so the
									// value is skipped.
									if (workingTime.Length == 0)
										continue;

									var minTime = workingTime.First().Min;

									// The date is kept and seconds are the finest part carried
									// over, so milliseconds are dropped.
									if (msg.Time.TimeOfDay < minTime)
										msg.Time = new DateTime(msg.Time.Year, msg.Time.Month, msg.Time.Day, minTime.Hours, minTime.Minutes, minTime.Seconds);
									else
									{
										var maxTime = workingTime.Last().Max - TimeSpan.FromSeconds(1);

										if (msg.Time.TimeOfDay > maxTime)
											msg.Time = new DateTime(msg.Time.Year, msg.Time.Month, msg.Time.Day, maxTime.Hours, maxTime.Minutes, maxTime.Seconds);
									}

									break;
								}
							}
						}

						// A factory may return a new candle repeatedly for one value (e.g. a gap
						// spanning several time frames), so the loop opens candles until the
						// factory returns the current one.
						while (true)
						{
							var candle = factory.ProcessValue(token, token.LastValue, msg);

							if (candle == null)
								throw new InvalidOperationException(LocalizedStrings.Str2160);

							// Returning the current candle means the value was absorbed; it is
							// reported as changed only if it was not started in this batch, and
							// only once per batch.
							if (candle == token.LastValue)
							{
								var lastCandle = token.LastValue;
								// условие, если две и более свечи отсчитывается из одной истории, то в этом случае вернется только последняя свеча, но она будет считана N раз, где N количество свечей подписавшихся
								if (!startedCandles.Contains(lastCandle) && processedCandles.Add(lastCandle))
									changedCandles.Add(lastCandle);

								break;
							}

							// A new candle closes the previous one, so the old candle goes to the
							// finished list before the new one is opened; the very first candle
							// has nothing to finish.
							if (token.LastValue != null)
								finishedCandles.Add(token.LastValue);

							startedCandles.Add(candle);
							list.Add(candle);

							token.Open(candle);

							candle.Token = token;
						}

						// The value is attached to whichever candle is current after the loop.
						Container.AddValue(token.LastValue, msg);
					}
				}
			}
		}

		private IEnumerable<ICandleBuilderSourceValue> ProcessBasketSecurity(BasketSecurity basket, IEnumerable<ICandleBuilderSourceValue> markets)
		{
			return markets;
		}

		private static IDictionary<Security, SynchronizedList<CandleToken>> GetBySecurity(IEnumerable<CandleToken> tokens)
		{
			return tokens
				.GroupBy(t => t.Security)
				.ToDictionary(g => g.Key, g =>
				{
					var list = new SynchronizedList<CandleToken>();
					list.AddRange(g);
					return list;
				});
		}

		/// <summary>
		/// Вызвать <see cref="NewCandles"/>.
		/// </summary>
		/// <param name="token">Токен свечей.</param>
		/// <param name="candles">Информация о цене.</param>
		protected virtual void RaiseNewCandles(CandleToken token, IEnumerable<Candle> candles)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			if (candles == null)
				throw new ArgumentNullException(nameof(candles));

			if (!candles.IsEmpty())
				NewCandles.SafeInvoke(token, candles);
		}

		/// <summary>
		/// Вызвать <see cref="CandlesChanged"/>.
		/// </summary>
		/// <param name="token">Токен свечей.</param>
		/// <param name="candles">Информация о цене.</param>
		protected virtual void RaiseCandlesChanged(CandleToken token, IEnumerable<Candle> candles)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			if (candles == null)
				throw new ArgumentNullException(nameof(candles));

			if (!candles.IsEmpty())
				CandlesChanged.SafeInvoke(token, candles);
		}

		/// <summary>
		/// Вызвать <see cref="CandlesFinished"/>.
		/// </summary>
		/// <param name="token">Токен свечей.</param>
		/// <param name="candles">Информация о цене.</param>
		protected virtual void RaiseCandlesFinished(CandleToken token, IEnumerable<Candle> candles)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));

			if (candles == null)
				throw new ArgumentNullException(nameof(candles));

			if (!candles.IsEmpty())
				CandlesFinished.SafeInvoke(token, candles);
		}

		/// <summary>
		/// Вызвать событие <see cref="ProcessDataError"/>.
		/// </summary>
		/// <param name="error">Информация об ошибке.</param>
		protected virtual void RaiseProcessDataError(Exception error)
		{
			ProcessDataError.SafeInvoke(error);
		}

		/// <summary>
		/// Освободить занятые ресурсы.
		/// </summary>
		protected override void DisposeManaged()
		{
			// Clearing sources unsubscribes and disposes each of them.
			Sources.Clear();

			base.DisposeManaged();
		}

		#region Nested types
		private sealed class RecursiveSynchronizedCollection : Ecng.Collections.SynchronizedCollection<ICandleFactory>, ICandleFactoryList
		{
			private readonly CandleBuilder _parent;

			public RecursiveSynchronizedCollection(CandleBuilder parent)
			{
				_parent = parent;
			}

			public ICandleFactory this[Type type]
			{
				get
				{
					// Returns the first factory whose CandleType matches, or null when none does.
					return this.SyncGet(c => c.FirstOrDefault(f => f.CandleType == type));
				}
			}

			public bool Remove(Type type)
			{
				var factory = this.FirstOrDefault(f => f.CandleType == type);
				return factory != null && Remove(factory);
			}

			/// <summary>
			/// Every factory is bound to this builder as it is added, including the default ones
			/// added in the constructor.
			/// </summary>
			protected override void OnAdding(ICandleFactory factory)
			{
				base.OnAdding(factory);

				factory.Init(_parent);
			}
		}

		private sealed class SourceRecursiveSynchronizedCollection : Ecng.Collections.SynchronizedCollection<ICandleBuilderSource>, ICandleBuilderSourceList
		{
			private readonly CandleBuilder _parent;

			public SourceRecursiveSynchronizedCollection(CandleBuilder parent)
			{
				_parent = parent;
			}

			protected override void OnAdded(ICandleBuilderSource item)
			{
				base.OnAdded(item);
				Handle(item);
			}

			/// <summary>
			/// A source is unsubscribed and disposed before it leaves the list, so it raises no
			/// more values into this builder.
			/// </summary>
			protected override void OnRemoving(ICandleBuilderSource item)
			{
				UnHandle(item);
				base.OnRemoving(item);
			}

			protected override void OnInserted(int index, ICandleBuilderSource item)
			{
				base.OnInserted(index, item);
				Handle(item);
			}

			protected override void OnClearing()
			{
				foreach (var source in this)
					UnHandle(source);

				base.OnClearing();
			}

			/// <summary>
			/// The handler is attached before Init so values produced during initialisation are not
			/// lost.
			/// </summary>
			private void Handle(ICandleBuilderSource candleSource)
			{
				candleSource.NewValues += _parent.ProcessValues;

				candleSource.Init();
			}

			private void UnHandle(ICandleBuilderSource candleSource)
			{
				candleSource.NewValues -= _parent.ProcessValues;

				candleSource.Dispose();
			}
		}
		#endregion
	}
}
