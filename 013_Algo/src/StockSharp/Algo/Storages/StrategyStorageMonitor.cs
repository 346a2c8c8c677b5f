/*
 * Records what strategies do into the storage registry. Adding a strategy to Strategies loads its
 * stored record by id, or creates and saves an empty one. It also attaches a wrapper that saves
 * every new or changed order, every failure and every own trade into that record. Removing the
 * strategy detaches the wrapper, and disposing the monitor clears the list.
 */
namespace StockSharp.Algo.Storages
{
	using System;
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Common;

	using StockSharp.Algo.Strategies;

	/// <summary>
	/// Монитор состояния стратегий.
	/// </summary>
	public class StrategyStorageMonitor : Disposable
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="StrategyStorageMonitor"/>.
		/// </summary>
		/// <param name="storageRegistry">Хранилище торговых данных.</param>
		public StrategyStorageMonitor(IStorageRegistry storageRegistry)
		{
			if (storageRegistry == null)
				throw new ArgumentNullException("storageRegistry");

			StorageRegistry = storageRegistry;

			// The list keeps a reference to this monitor so it can reach StorageRegistry whenever
			// a strategy is added.
			Strategies = new StrategyList(this);
		}

		/// <summary>
		/// Хранилище торговых данных.
		/// </summary>
		public IStorageRegistry StorageRegistry { get; private set; }

		private class StrategyList : BaseList<Strategy>
		{
			private readonly StrategyStorageMonitor _parent;
			private readonly Dictionary<Strategy, WrapperInfo> _wrappers = new Dictionary<Strategy, WrapperInfo>();

			public StrategyList(StrategyStorageMonitor parent)
			{
				if (parent == null)
					throw new ArgumentNullException("parent");

				_parent = parent;
			}

			protected override bool OnAdding(Strategy item)
			{
				// The lookup is by Id, so a strategy that already has a stored record keeps
				// writing into that record instead of a new one.
				var info = _parent.StorageRegistry.Strategies.LoadByStrategyId(item.Id);

				if (info == null)
				{
					// A new record starts with the strategy's id and name and empty settings, and
					// it is saved at once so later lookups by the same id find it.
					info = new StrategyInfo { Id = item.Id, Name = item.Name, Settings = new Dictionary<string, string>() };
					_parent.StorageRegistry.Strategies.Add(info);
				}

				// Adding the same strategy twice makes Dictionary.Add throw, so the base add never
				// runs for the duplicate.
				_wrappers.Add(item, new WrapperInfo(item, info));

				return base.OnAdding(item);
			}

			protected override bool OnRemoving(Strategy item)
			{
				// A strategy with no wrapper is tolerated, and its removal still goes through to
				// the base list.
				var wrapper = _wrappers.TryGetValue(item);

				if (wrapper != null)
				{
					_wrappers.Remove(item);
					wrapper.Dispose();
				}

				return base.OnRemoving(item);
			}

			internal sealed class WrapperInfo : Disposable
			{
				private readonly Strategy _strategy;
				private readonly StrategyInfo _info;

				public WrapperInfo(Strategy strategy, StrategyInfo info)
				{
					if (strategy == null)
						throw new ArgumentNullException("strategy");

					if (info == null)
						throw new ArgumentNullException("info");

					// Regular orders and stop orders share the same handlers, and both new and
					// changed orders are written through Orders.Save.
					strategy.OrderRegistered += OnNewOrder;
					strategy.OrderChanged += OnChangedOrder;
					strategy.OrderRegisterFailed += OnFailedOrder;
					strategy.NewStopOrder += OnNewOrder;
					strategy.StopOrderChanged += OnChangedOrder;
					strategy.StopOrderFailed += OnFailedOrder;
					strategy.NewMyTrades += OnNewTrades;
					
					_strategy = strategy;
					_info = info;
				}

				private void OnNewOrder(Order order)
				{
					_info.Orders.Save(order);
				}

				private void OnChangedOrder(Order order)
				{
					_info.Orders.Save(order);
				}

				private void OnFailedOrder(OrderFail fail)
				{
					_info.OrderFails.Save(fail);
				}

				private void OnNewTrades(IEnumerable<MyTrade> trades)
				{
					trades.ForEach(t => _info.MyTrades.Save(t));
				}

				/// <summary>
				/// Detaches every handler attached in the constructor, so the strategy stops
				/// writing into the record and no longer holds a reference to this wrapper.
				/// </summary>
				protected override void DisposeManaged()
				{
					_strategy.OrderRegistered -= OnNewOrder;
					_strategy.OrderChanged -= OnChangedOrder;
					_strategy.OrderRegisterFailed -= OnFailedOrder;
					_strategy.NewStopOrder -= OnNewOrder;
					_strategy.StopOrderChanged -= OnChangedOrder;
					_strategy.StopOrderFailed -= OnFailedOrder;
					_strategy.NewMyTrades -= OnNewTrades;
					
					base.DisposeManaged();
				}
			}
		}

		/// <summary>
		/// Стратегии.
		/// </summary>
		public ICollection<Strategy> Strategies { get; private set; }

		/// <summary>
		/// Освободить занятые ресурсы.
		/// </summary>
		protected override void DisposeManaged()
		{
			Strategies.Clear();
			base.DisposeManaged();
		}
	}
}
