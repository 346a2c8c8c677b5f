/*
 * Abstract strategy that keeps one order at the best price of its own side and follows the market
 * by re-registering it. Each OnProcess pass runs a fixed sequence: if the strategy is no longer
 * running, cancel the order and stop; stop once the order is done and the position is closed;
 * compute the target price; register a new order; otherwise re-register an active order when
 * CanReRegister reports a move, up to MaxReRegisterCount times. Subclasses change this behaviour
 * through the virtual price, volume, registration and finishing hooks. They also supply
 * CreateOrder when the strategy is built without an order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ecng.Common;
using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Strategies
{
	public abstract class QuotingStrategy : Strategy
	{
		/// <summary>
		/// The balance is captured whenever the Order setter runs, and LeftPosition counts against
		/// it.
		/// </summary>
		private int _orderBalance;
		private Order _order;
		private int _maxReRegisterCount;
		private bool _isForts;
		/// <summary>
		/// Counts re-registrations made in the current run and is reset in OnRunning.
		/// </summary>
		private int _reRegisterCount;

		protected QuotingStrategy()
		{
			// By default there is no practical limit.
			MaxReRegisterCount = int.MaxValue;
		}

		protected QuotingStrategy(Order order)
			: this()
		{
			Order = order;
		}

		/// <summary>
		/// Заявка.
		/// </summary>
		public Order Order
		{
			get { return _order; }
			private set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_order = value;

				// An order not yet sent (transaction id 0) has its balance reset to its full
				// volume before that balance is remembered.
				if (_order.TransactionId == 0)
					_order.Balance = _order.Volume;

				_orderBalance = _order.Balance;
			}
		}

		/// <summary>
		/// Максимальное количество перерегистраций заявки.
		/// </summary>
		public int MaxReRegisterCount
		{
			get { return _maxReRegisterCount; }
			set { _maxReRegisterCount = value; }
		}

		/// <summary>
		/// Является ли этот FORTS.
		/// </summary>
		public bool IsForts
		{
			get { return _isForts; }
			set { _isForts = value; }
		}

		/// <summary>
		/// Количество оставшихся единиц объема для закрытия позиции.
		/// </summary>
		public int LeftPosition
		{
			// Remaining volume: remembered balance minus the units traded so far on either side,
			// e.g. balance 10, position 4 (or -4 for a sell) gives 6.
			get { return (int)(_orderBalance - Math.Abs(PositionManager.Position)); }
		}

		protected virtual bool CanRegister()
		{
			EnsureOrderExist();
			// Only an order still in state None can be registered.
			return Order.State == OrderStates.None;
		}

		protected virtual bool CanFinish()
		{
			// The strategy finishes only when the order is done or failed and no volume is left,
			// so a done order with volume remaining does not finish here.
			return (Order.State == OrderStates.Done
				|| Order.State == OrderStates.Failed)
				&& LeftPosition == 0;
		}

		/// <summary>
		/// Текущая лучшая цена, полученная из котировок.
		/// </summary>
		public double? CurrentBestPrice { get; private set; }

		/// <summary>
		/// Может ли заявка перерегистрирована.
		/// </summary>
		/// <param name="newBestPrice">Новое значение лучшей цены.</param>
		protected virtual bool CanReRegister(double newBestPrice)
		{
			// Any change of price at all, however small, triggers re-registration.
			return Order.Price != newBestPrice;
		}

		protected virtual double GetNewPrice()
		{
			var filteredQuotes = FilteredQuotes;

			return Order.Direction == OrderDirections.Buy
			       	? filteredQuotes.Max(q => q.Price)
			       	: filteredQuotes.Min(q => q.Price);
		}

		protected virtual int GetNewVolume()
		{
			EnsureOrderExist();

			// A non-positive strategy Volume means the order's balance is used as it is.
			if (Volume <= 0)
				return Order.Balance;

			// Otherwise the larger of balance and Volume is used, capped by the volume left; for
			// example, balance 3, Volume 5 and 4 left give 4.
			return Math.Min(Math.Max(Order.Balance, Volume), LeftPosition);
		}

		protected IEnumerable<Quote> FilteredQuotes
		{
			get
			{
				EnsureOrderExist();
				return Security.GetFilteredQuotes(Order.Direction, Order);
			}
		}

		protected override void OnRunning()
		{
			// Each run starts with no best price and no re-registrations.
			CurrentBestPrice = null;
			_reRegisterCount = 0;
			base.OnRunning();
		}

		private void EnsureOrderExist()
		{
			if (Order == null)
				throw new InvalidOperationException("Заявка не создана.");
		}

		protected virtual Order CreateOrder()
		{
			throw new NotSupportedException();
		}

		protected override StrategyProcessResults OnProcess()
		{
			var order = Order;

			// On leaving the running state, an order that was sent and is still new or active is
			// cancelled before the strategy stops.
			if (ProcessState != StrategyProcessStates.Runned)
			{
				if (order != null && order.TransactionId > 0)
				{
					AddLog(StrategyErrorStates.None, "Завершение стратегии с активной регистрируемой заявкой переадресацией ({0}).", order.TransactionId);

					if (order.State == OrderStates.None || order.State == OrderStates.Active)
						Trader.CancelOrder(order);
				}
				else
					AddLog(StrategyErrorStates.None, "Завершение стратегии без зарегистрированной заявки.");

				return StrategyProcessResults.Stop;
			}

			if (order != null && CanFinish())
			{
				AddLog(StrategyErrorStates.None, "Работа заявки завершена. Остаток {0}.", LeftPosition);
				return StrategyProcessResults.Stop;
			}

			// The target price is passed through ShrinkPrice before use, so registration and the
			// re-registration check both see the same adjusted value.
			var newPrice = TraderHelper.ShrinkPrice(Security, GetNewPrice(), ShrinkRules.Auto);

			// The best price is seeded once per run from the first computed price, and afterwards
			// changes only when a re-registration is decided.
			if (CurrentBestPrice == null)
				CurrentBestPrice = newPrice;

			if (CanRegister())
			{
				// On the first pass without an order, CreateOrder builds one, and the Order setter
				// also records its balance.
				if (order == null)
					Order = order = CreateOrder();
				else if (order.TransactionId != 0)
				{
					AddLog(StrategyErrorStates.Warning, "Заявка ({0}) уже была отослана.", order.TransactionId);
					return StrategyProcessResults.Continue;
				}

				// Price and volume are set just before sending, so they reflect the current pass.
				order.Price = newPrice;
				order.Volume = GetNewVolume();

				AddLog(StrategyErrorStates.None, "Регистрация заявки {0} {1}@{2}.", order.Direction, order.Price, order.Volume);

				RegisterOrder(order);

				AddLog(StrategyErrorStates.None, "Заявка ({0}) {1} {2}@{3} отослана.", order.TransactionId, order.Direction, order.Price, order.Volume);
				return StrategyProcessResults.Continue;
			}

			// The base CanRegister throws when there is no order, so only an override can let a
			// pass reach this point without one; the strategy then waits.
			if (order == null)
				return StrategyProcessResults.Continue;

			if (order.State == OrderStates.Active)
			{
				if (CanReRegister(newPrice))
				{
					CurrentBestPrice = newPrice;
					AddLog(StrategyErrorStates.None, "Предыдущая лучшая цена заявки {0}, теперь {1}.", order.Price, newPrice);

					// The limit is checked after the new price is recorded, so CurrentBestPrice
					// moves even when the strategy stops here.
					if (_reRegisterCount >= MaxReRegisterCount)
					{
						AddLog(StrategyErrorStates.None, "Префышен максимального количества перерегистраций ({0}).", MaxReRegisterCount);
						return StrategyProcessResults.Stop;
					}

					AddLog(StrategyErrorStates.None, "Перерегистрация заявки ({0}) {1} {2}@{3}.", order.TransactionId, order.Direction, order.Price, order.Volume);
					// The new price is passed as a fixed value and the volume as a callback; a
					// null result means re-registration failed.
					order = ReRegisterOrder(order, () => newPrice, GetNewVolume, IsForts);

					if (order == null)
					{
						AddLog(StrategyErrorStates.None, "Ошибка перерегистрации заявки ({0}).", Order.TransactionId);

						if (CanFinish())
						{
							AddLog(StrategyErrorStates.None, "Работа заявки завершена. Остаток {0}.", LeftPosition);
							return StrategyProcessResults.Stop;
						}

						// After a failed re-registration, a new order for the remaining volume at
						// the old price goes straight into the field, bypassing the setter; a
						// later pass can register it through CanRegister.
						_order = CreateOrder(Order.Direction, Order.Price, LeftPosition);
						return StrategyProcessResults.Continue;
					}

					_reRegisterCount++;
					AddLog(StrategyErrorStates.None, "Заявка ({0}) {1} {2}@{3} перерегистрирована.", order.TransactionId, order.Direction, order.Price, order.Volume);
					// The replacement is stored without resetting the remembered balance, which the
					// position counts against from the first order.
					_order = order;
				}

				return StrategyProcessResults.Continue;
			}

			// A failed registration ends the strategy.
			if (order.State == OrderStates.Failed)
			{
				AddLog(StrategyErrorStates.None, "Ошибка регистрации заявки {0}.", order.TransactionId);
				return StrategyProcessResults.Stop;
			}

			// Any other state, such as Done with volume still left, ends the strategy and logs
			// whether the order was fully matched.
			AddLog(StrategyErrorStates.None, "Работа заявки завершена ({0}). Полное исполнение {1}.", order.TransactionId, order.IsMatched() ? "да" : "нет");
			return StrategyProcessResults.Stop;
		}
	}
}
