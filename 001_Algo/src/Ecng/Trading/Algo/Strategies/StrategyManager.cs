namespace Ecng.Trading.Algo.Strategies
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.ComponentModel;
	using Ecng.Serialization;

	using Wintellect.PowerCollections;

	using Ecng.Trading.BusinessEntities;

	#endregion

	/// <summary>
	/// Базовый обработчик для торговых стратегий.
	/// </summary>
	public abstract class StrategyManager : Disposable
	{
		private StrategyManagerStates _state;

		/// <summary>
		/// Название обработчика стратегий.
		/// </summary>
		public string Name { get; set; }

		private readonly SynchronizedDictionary<Pair<string, string>, Strategy> _strategiesPair = new SynchronizedDictionary<Pair<string, string>, Strategy>();
		private readonly SynchronizedList<Strategy> _strategies = new SynchronizedList<Strategy>();

		/// <summary>
		/// Создать <see cref="StrategyManager"/>.
		/// </summary>
		/// <param name="trader">Шлюз для работы с торговой системой. Для корректной работы <see cref="StrategyManager"/> необходимо, чтобы все подписки, стратегии, бумаги и портфели использовали одно и тоже подключение.</param>
		protected StrategyManager(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException(StringPool.ResolveString(1215169359));

			Trader = trader;

			Trader.NewSecurities += OnNewSecurities;
			Trader.NewPortfolios += OnNewPortfolios;
		}

		/// <summary>
		/// Шлюз для работы с торговой системой.
		/// </summary>
		public ITrader Trader { get; private set; }

		/// <summary>
		/// Зарегистрированные стратегии.
		/// </summary>
		public IEnumerable<Strategy> Strategies
		{
			get { return _strategies.SyncGet(c => c.ToArray()); }
		}

		/// <summary>
		/// Интервал опроса.
		/// </summary>
		public TimeSpan Interval { get; set; }

		/// <summary>
		/// Текущее состояние <see cref="StrategyManager"/>.
		/// </summary>
		public StrategyManagerStates State
		{
			get { return _state; }
		}

		private void SetState(StrategyManagerStates value)
		{
			_state = value;
			StateChanged.SafeInvoke();
		}

		/// <summary>
		/// Событие, возникающее при изменении <see cref="State"/>.
		/// </summary>
		public event Action StateChanged;

		/// <summary>
		/// Событие, возникающее при появлении новых <see cref="Strategy"/>.
		/// </summary>
		public event Action<IEnumerable<Strategy>> NewStrategies;

		/// <summary>
		/// Событие, возникающее при регистрации <see cref="Strategy"/> в <see cref="StrategyManager"/>.
		/// </summary>
		public virtual event Action<Strategy> StrategyRegistered;

		/// <summary>
		/// Событие, возникающее при отмене регистрации <see cref="Strategy"/> в <see cref="StrategyManager"/>.
		/// </summary>
		public virtual event Action<Strategy> StrategyUnRegistered;

		/// <summary>
		/// Запустить <see cref="StrategyManager"/>.
		/// </summary>
		public virtual void Start()
		{
			SetState(StrategyManagerStates.Runned);

			OnProcess(_strategies);
		}

		/// <summary>
		/// Остановить работу <see cref="StrategyManager"/>.
		/// </summary>
		public virtual void Stop()
		{
			if (State == StrategyManagerStates.Stopped)
				return;

			SetState(StrategyManagerStates.Stopping);

			_strategies.SyncDo(s => 
			{	
				_strategies.ForEach(st => st.Stop());
			});

			using (var autoResetEvent = new AutoResetEvent(false))
			{
				var startTime = DateTime.Now;

				while (true)
				{
					// ограничение на ожидание закрытия стратегии (для устранения бесконечного цикла)
					if (DateTime.Now - startTime > TimeSpan.FromSeconds(30))
						break;

					var strategies = _strategies.Where(s => s.ProcessState != StrategyProcessStates.Stopped);

					if (strategies.Count() == 0)
						break;

					foreach (var strategy in strategies)
						strategy.ForceClosePositions(Trader.MarketTime);

					autoResetEvent.WaitOne(Interval);
				}
			}

			SetState(StrategyManagerStates.Stopped);
		}

		/// <summary>
		/// Приостановить работу <see cref="StrategyManager"/>.
		/// </summary>
		public virtual void Pause()
		{
			if (State == StrategyManagerStates.Runned)
				SetState(StrategyManagerStates.Suspended);
		}

		/// <summary>
		/// Возобновить работу <see cref="StrategyManager"/> после приостановки.
		/// </summary>
		public virtual void Resume()
		{
			if (State == StrategyManagerStates.Suspended)
				SetState(StrategyManagerStates.Runned);
		}

		/// <summary>
		/// Метод, который будет вызван после запуска менеджера стратегий. В запущенном состоянии должен быть запущен механизм обработки стратегий: проверка сигналов, регистрация сделок по стратегиям и остановка стратегий при необходимости.
		/// </summary>
		/// <param name="strategies">Стратегии.</param>
		protected abstract void OnProcess(SynchronizedList<Strategy> strategies);

		/// <summary>
		/// Зарегистрировать <see cref="Strategy"/> в <see cref="StrategyManager"/>.
		/// </summary>
		/// <param name="strategy">Регистрируемая стратегия.</param>
		/// <param name="portfolio">Активный портфель.</param>
		/// <param name="security">Регистрируемая бумага.</param>
		public virtual void Register(Strategy strategy, Portfolio portfolio, Security security)
		{
			if (strategy == null)
				throw new ArgumentNullException(StringPool.ResolveString(1215169324));

			if (portfolio == null)
				throw new ArgumentNullException(StringPool.ResolveString(1215169372));

			if (security == null)
				throw new ArgumentNullException(StringPool.ResolveString(1215169315));

			_strategies.SyncDo(s =>
			{
				if (_strategies.Contains(strategy))
					throw new InvalidOperationException(StringPool.ResolveString(1215175831).Put(strategy.Name, strategy.Id, security.Id, portfolio.Name));

				strategy.Trader = Trader;
				strategy.Portfolio = portfolio;
				strategy.Security = security;

				strategy.StrategyManager = this;

				_strategies.Add(strategy);
			});
			
			OnStrategiesChanged();

			StrategyRegistered.SafeInvoke(strategy);
		}

		/// <summary>
		/// Отменить регистрацию <see cref="Strategy"/> в <see cref="StrategyManager"/>.
		/// </summary>
		/// <param name="strategy">Регистрация, которую необходимо отменить.</param>
		public virtual void UnRegister(Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException(StringPool.ResolveString(1215169324));

			_strategies.Remove(strategy);

			strategy.StrategyManager = null;

			OnStrategiesChanged();

			StrategyUnRegistered.SafeInvoke(strategy);
		}

		/// <summary>
		/// Сохранить параметры <see cref="StrategyManager"/> в файл.
		/// </summary>
		/// <param name="fileName">Путь к файлу.</param>
		public void Save(string fileName)
		{
			var allSettings = new Dictionary<Guid, Dictionary<string, string>>();

			_strategies.SyncDo(s => 
			{
				foreach (var strategy in s)
				{
					var strategySettings = new Dictionary<string, string>();

					strategy.Save(strategySettings);
					strategySettings.Add(StringPool.ResolveString(1215172510), strategy.Portfolio.Name);
					strategySettings.Add(StringPool.ResolveString(1215172206), strategy.Security.Id);
					strategySettings.Add(StringPool.ResolveString(1215175638), strategy.GetType().To<string>());

					allSettings.Add(strategy.Id, strategySettings);
				}
			});

			CreateSerializer()
			                              .Serialize(allSettings
			                                	.Select(p => new RefPair<Guid, IEnumerable<RefPair<string, string>>>
			                                	             {
			                                	             		First = p.Key,
			                                	             		Second = p.Value.Select(p1 => new RefPair<string, string>
			                                	             		                              {
			                                	             		                              		First = p1.Key,
			                                	             		                              		Second = p1.Value
			                                	             		                              	})
			                                	             	}), fileName);
		}

		/// <summary>
		/// Загрузить параметры <see cref="StrategyManager"/> из файла.
		/// </summary>
		/// <param name="fileName">Путь к файлу.</param>
		public void Load(string fileName)
		{
			if (fileName.IsEmpty())
				throw new ArgumentNullException(StringPool.ResolveString(1215175585));

			_strategiesPair.SyncDo(sp =>
			{
				var allSettings = CreateSerializer()
				                                                                                    .Deserialize(fileName);

				foreach (var setting in allSettings)
				{
					var strategySettings = setting.Second.ToDictionary(p => p.First, p => p.Second);

					var type = strategySettings[StringPool.ResolveString(1215175638)].To<Type>();

					var strategy = type.CreateInstance<Strategy>();

					strategy.Load(strategySettings);

					var portfolioName = strategySettings[StringPool.ResolveString(1215172510)];
					var securityId = strategySettings[StringPool.ResolveString(1215172206)];

					sp.Add(new Pair<string, string>(portfolioName, securityId), strategy);
				}
			
				Register();
			});
		}

		private static Serializer<IEnumerable<RefPair<Guid, IEnumerable<RefPair<string, string>>>>> CreateSerializer()
		{
			return new XmlSerializer<IEnumerable<RefPair<Guid, IEnumerable<RefPair<string, string>>>>>();
		}

		private void OnNewPortfolios(IEnumerable<Portfolio> portfolios)
		{
			Register();
		}

		private void OnNewSecurities(IEnumerable<Security> securities)
		{
			Register();
		}

		private void Register()
		{
			_strategiesPair.SyncDo(sp =>
			{
				var strategies = new List<Strategy>();

				foreach (var pair in sp.ToArray())
				{
					var portfolio = Trader.Portfolios.FirstOrDefault(p => p.Name == pair.Key.First);
					var security = Trader.Securities.FirstOrDefault(s => s.Id == pair.Key.Second);

					if (portfolio != null && security != null)
					{
						Register(pair.Value, portfolio, security);
						strategies.Add(pair.Value);
						sp.Remove(pair);
					}
				}

				if (strategies.Count > 0)
					NewStrategies.SafeInvoke(strategies);
			});
		}

		/// <summary>
		/// Освободить занятые ресурсы.
		/// </summary>
		protected override void DisposeManaged()
		{
			Stop();

			Trader.NewSecurities -= OnNewSecurities;
			Trader.NewPortfolios -= OnNewPortfolios;

			base.DisposeManaged();
		}

		internal virtual void OnStrategiesChanged()
		{
		}
	}
}
