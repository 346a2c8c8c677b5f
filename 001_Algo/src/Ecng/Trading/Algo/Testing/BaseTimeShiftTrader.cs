namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using Ecng.Common;
	using Ecng.Collections;
	using Ecng.ComponentModel;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Базовый класс для тестирования торговых стратегий.
	/// </summary>
	public abstract class BaseTimeShiftTrader : BaseTrader, ITimeShiftTrader
	{
		private readonly Dictionary<Security, TimeSpan> _securitySettings = new Dictionary<Security, TimeSpan>();
		private readonly IEnumerable<Portfolio> _portfolios;
		private readonly Security[] _securities;
		private DateTime _time;
		private MarketEmulator _marketEmulator;

		/// <summary>
		/// Создать объект <see cref="BaseTimeShiftTrader"/>.
		/// </summary>
		/// <param name="securitySettings">Параметры генерации котировок для инструментов.</param>
		/// <param name="portfolios">Портфели для торгов.</param>
		protected BaseTimeShiftTrader(IDictionary<Security, TimeSpan> securitySettings, IEnumerable<Portfolio> portfolios)
		{
			if (securitySettings == null)
				throw new ArgumentNullException("securitySettings");

			if (securitySettings.IsEmpty())
				throw new ArgumentOutOfRangeException("securitySettings");

			if (portfolios == null)
				throw new ArgumentNullException("portfolios");

			if (portfolios.IsEmpty())
				throw new ArgumentOutOfRangeException("portfolios");

			// Each security is bound to this trader unless already owned by another; a security
			// owned by a different trader throws, so one security cannot be driven by two
			// emulators at once.
			_securitySettings = securitySettings
				.ToDictionary(pair =>
				{
					var security = pair.Key;

					if (security.Trader == null)
						security.Trader = this;
					else if (!ReferenceEquals(security.Trader, this))
						throw new ArgumentException("Инструмент {0} обрабатывается другим экземпляром ITrader.".Put(security.Id));

					return security;
				}, pair => pair.Value);

			// Portfolios follow the same ownership rule as securities: unowned ones are claimed,
			// ones held by another trader throw.
			foreach (var portfolio in portfolios)
			{
				if (portfolio.Trader == null)
					portfolio.Trader = this;
				else if (!ReferenceEquals(portfolio.Trader, this))
					throw new ArgumentException("Портфель {0} обрабатывается другим экземпляром ITrader.".Put(portfolio.Name));
			}

			// The security list is captured once here; securities added to the settings later are
			// never generated or registered.
			_securities = _securitySettings.Keys.ToArray();
			_portfolios = portfolios;
			
			// The emulator must exist before the handlers below are attached and before OnGoto can
			// run, since GetEmulator returns null until this call.
			SetEmulator(new MarketEmulator(this));

			// регистрируем обработчики изменения исходных данных
			GetEmulator().AddOrdersRegisteredHandler(OnOrdersRegistered);
			GetEmulator().AddOrdersDoneHandler(OnOrdersDone);
			GetEmulator().AddOrderFailedHandler(OnOrderFailed);
			// Stop order registrations reuse the plain order handler, so both kinds end up in the
			// same order lookup.
			GetEmulator().AddStopOrdersRegisteredHandler(OnOrdersRegistered);
			GetEmulator().AddStopOrdersDoneHandler(OnStopOrdersDone);
			GetEmulator().AddStopOrderFailedHandler(OnStopOrderFailed);
			GetEmulator().AddNewMyTradesHandler(OnNewMyTrades);

			// инициилизируем данные эмулятора
			ProcessEvents(() =>
			{
				// The factory returns the given instance, so the base lookups hold the same
				// objects the caller passed in rather than new ones.
				_securities.ForEach(security => GetSecurity(security.Id, id => security, s => { }));
				_portfolios.ForEach(portfolio => GetPortfolio(portfolio.Name, name => portfolio, p => { }));
			});
		}

		internal MarketEmulator GetEmulator()
		{
			return _marketEmulator;
		}

		private void SetEmulator(MarketEmulator emulator)
		{
			_marketEmulator = emulator;
		}

		/// <summary>
		/// Подключиться к торговой системе.
		/// </summary>
		protected override void OnConnect()
		{
			IsConnected = true;
			RaiseConnected();
		}

		/// <summary>
		/// Отключиться от торговой системы.
		/// </summary>
		protected override void OnDisconnect()
		{
			IsConnected = false;
			RaiseDisconnected();
		}

		/// <summary>
		/// Настройки эмулятора.
		/// </summary>
		public MarketEmulatorSettings MarketEmulatorSettings
		{
			get { return GetEmulator().GetSettings(); }
		}

		/// <summary>
		/// Время эмулятора.
		/// </summary>
		public override DateTime MarketTime
		{
			get { return _time; }
		}

		/// <summary>
		/// Сбросить курсор эмулятора к определенной дате.
		/// </summary>
		/// <param name="from">Дата и время.</param>
		public virtual void Reset(DateTime from)
		{
			_time = from;
		}

		/// <summary>
		/// Выполнить сдвиг курсора эмулятора на определенное время.
		/// </summary>
		/// <param name="time">Время, на которое необходимо сдвинуть курсор эмулятора.</param>
		public virtual void Goto(DateTime time)
		{
			// The clock moves before data is generated, so OnGoto and MarketTime already see the
			// new time; if generation fails the time stays advanced.
			var prevTime = _time;
			
			_time = time;

			try
			{
				var data = OnGoto(prevTime, time);

				GetEmulator().UpdateMarketDepths(data);
			}
			catch (Exception excp)
			{
				// Generation or depth update errors are reported as an event instead of thrown, so
				// one bad step does not stop the caller's time loop.
				RaiseProcessDataError(excp);
			}
		}

		/// <summary>
		/// Зарегистрировать заявку.
		/// </summary>
		/// <param name="order">Регистрируемая заявка.</param>
		protected override void OnRegisterOrder(Order order)
		{
			GetEmulator().SubmitOrder(order);
		}

		/// <summary>
		/// Отменить заявку.
		/// </summary>
		/// <param name="order">Отменяемая заявка.</param>
		protected override void OnCancelOrder(Order order)
		{
			GetEmulator().CancelOrder(order);
		}

		private void OnOrdersRegistered(IEnumerable<Order> orders)
		{
			// The factory returns the emulator's order itself, so the base lookup stores that
			// instance under its id.
			orders.ForEach(order => GetOrder(order.Id, id => order, o => { }));
		}

		private void OnOrdersDone(IEnumerable<Order> orders)
		{
			RaiseOrdersChanged(orders);
		}

		private void OnOrderFailed(IEnumerable<OrderFail> fails)
		{
			RaiseOrdersFailed(fails);
		}

		private void OnStopOrdersDone(IEnumerable<Order> orders)
		{
			RaiseStopOrdersChanged(orders);
		}

		private void OnStopOrderFailed(IEnumerable<OrderFail> fails)
		{
			RaiseStopOrdersFailed(fails);
		}

		private void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// Own trades are keyed by both trade id and order id; only the trade is stored through
			// the factory.
			trades.ForEach(myTrade => GetMyTrade(
				myTrade.Trade.Id,
				myTrade.Order.Id,
				id => myTrade.Trade,
				tr => { }));
		}

		/// <summary>
		/// Subscriptions are no-ops here because all data is emulated; only the null check is kept.
		/// </summary>
		public override void RegisterPortfolio(Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");
		}

		public override void UnRegisterPortfolio(Portfolio portfolio)
		{
			if (portfolio == null)
				throw new ArgumentNullException("portfolio");
		}

		public override void RegisterSecurity(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");
		}

		public override void UnRegisterSecurity(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");
		}

		public override void RegisterQuotes(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");
		}

		public override void UnRegisterQuotes(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");
		}

		public override void RegisterTrades(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");
		}

		public override void UnRegisterTrades(Security security)
		{
			if (security == null)
				throw new ArgumentNullException("security");
		}

		/// <summary>
		/// Проверить, необходимо ли обновить стакан котировок.
		/// </summary>
		/// <param name="depth">Стакан котировок.</param>
		/// <returns><see langword="true"/>, если стакан котировок необходимо обновить, иначе, <see langword="false"/>.</returns>
		protected bool IsMarketDepthChangeRequired(MarketDepth depth)
		{
			if (depth == null)
				throw new ArgumentNullException("depth");

			// Strictly greater: with a 1 second frequency, a depth changed at 10:00:00 is
			// regenerated at 10:00:01.000001 but not at exactly 10:00:01.
			return _time - depth.LastChangeTime > GetSecurityFrequency(depth.Security);
		}

		/// <summary>
		/// Получить частоту обновления всех стаканов котировок инструмента.
		/// </summary>
		/// <param name="security">Инструмент.</param>
		/// <returns>Частота обновления.</returns>
		protected TimeSpan GetSecurityFrequency(Security security)
		{
			// Throws KeyNotFoundException for a security not given to the constructor.
			return _securitySettings[security];
		}

		/// <summary>
		/// Освободить занятые ресурсы.
		/// </summary>
		protected override void DisposeManaged()
		{
			// отписываемся от всех событий
			GetEmulator().RemoveOrdersRegisteredHandler(OnOrdersRegistered);
			// Removals mirror the registrations in the constructor one for one so the emulator
			// keeps no reference to this trader.
			GetEmulator().RemoveOrdersDoneHandler(OnOrdersDone);
			GetEmulator().RemoveOrderFailedHandler(OnOrderFailed);
			GetEmulator().RemoveStopOrdersRegisteredHandler(OnOrdersRegistered);
			GetEmulator().RemoveStopOrdersDoneHandler(OnStopOrdersDone);
			GetEmulator().RemoveStopOrderFailedHandler(OnStopOrderFailed);
			GetEmulator().RemoveNewMyTradesHandler(OnNewMyTrades);

			// Base disposal runs last, after the emulator can no longer call back into this
			// object.
			base.DisposeManaged();
		}

		/// <summary>
		/// Достигнута определенная данными дата.
		/// </summary>
		/// <param name="prevTime">Дата, с которой проводился сдвиг.</param>
		/// <param name="currentTime">Достигнутая дата.</param>
		/// <returns>Новые котировки.</returns>
		public abstract IEnumerable<MarketDepth> OnGoto(DateTime prevTime, DateTime currentTime);
	}
}
