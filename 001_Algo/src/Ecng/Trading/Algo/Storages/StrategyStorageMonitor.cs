/*
 * Keeps a persistent record for each strategy placed in the Strategies collection. On add, it
 * loads the matching StrategyInfo from storage, or creates and stores one, then attaches a relay
 * that writes the strategy's orders, stop orders, order failures and own trades into that record.
 * Removing a strategy disposes its relay, which unsubscribes every handler. The collection keeps a
 * reference back to the monitor so it can reach Storage.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Ecng.Collections;
using Ecng.Common;
using Ecng.Trading.Algo.Strategies;
using Ecng.Trading.BusinessEntities;

#endregion

namespace Ecng.Trading.Algo.Storages
{
	/// <summary>
	/// Монитор для сохранения всех получаемых торговых данных стратегий.
	/// </summary>
	public class StrategyStorageMonitor : Disposable
	{
		private sealed class StrategyCollectionSync : BaseCollection<Strategy>
		{
			private readonly StrategyStorageMonitor _monitor;
			/// <summary>
			/// One relay per strategy. Adding the same strategy twice throws from Dictionary.Add
			/// before base.OnAdding runs, so the duplicate is not added.
			/// </summary>
			private readonly Dictionary<Strategy, StrategyEventRelay> _relays = new Dictionary<Strategy, StrategyEventRelay>();

			public StrategyCollectionSync(StrategyStorageMonitor monitor)
			{
				if (monitor == null)
					throw new ArgumentNullException(StringPool.ResolveString(1215180563));

				_monitor = monitor;
			}

			protected override void OnAdding(Strategy strategy)
			{
				// The lookup by Id means a strategy whose record already exists reuses that record
				// instead of creating a duplicate.
				var info = _monitor.Storage.Strategies.LoadByStrategyId(strategy.Id);

				if (info == null)
				{
					info = new StrategyInfo
					{
						Id = strategy.Id,
						Name = strategy.Name,
						Settings = new Dictionary<string, string>(),
					};

					_monitor.Storage.Strategies.Add(info);
				}

				_relays.Add(strategy, new StrategyEventRelay(strategy, info));
				base.OnAdding(strategy);
			}

			protected override void OnRemoving(Strategy strategy)
			{
				// When no relay is registered for the strategy, only the base removal runs.
				var relay = _relays.TryGetValue(strategy);

				if (relay != null)
				{
					relay.Dispose();
					_relays.Remove(strategy);
				}

				base.OnRemoving(strategy);
			}

			internal sealed class StrategyEventRelay : Disposable
			{
				private readonly Strategy _strategy;
				private readonly StrategyInfo _info;

				public StrategyEventRelay(Strategy strategy, StrategyInfo info)
				{
					if (strategy == null)
						throw new ArgumentNullException(StringPool.ResolveString(1215169324));

					if (info == null)
						throw new ArgumentNullException(StringPool.ResolveString(1215180568));

					strategy.NewOrder += OnNewOrder;
					strategy.OrderChanged += OnOrderChanged;
					strategy.OrderFailed += OnOrderFailed;

					// Stop orders share the regular handlers, so both kinds land in the same
					// Orders and OrderFails stores of the record.
					strategy.NewStopOrder += OnNewOrder;
					strategy.StopOrderChanged += OnOrderChanged;
					strategy.StopOrderFailed += OnOrderFailed;

					strategy.NewMyTrades += OnNewMyTrades;

					_strategy = strategy;
					_info = info;
				}

				private void OnNewOrder(Order order)
				{
					_info.Orders.Save(order);
				}

				private void OnOrderChanged(Order order)
				{
					_info.Orders.Save(order);
				}

				private void OnOrderFailed(OrderFail fail)
				{
					_info.OrderFails.Save(fail);
				}

				private void OnNewMyTrades(IEnumerable<MyTrade> trades)
				{
					// Each trade in the batch is saved one by one, and an empty batch saves
					// nothing.
					trades.ForEach(trade => _info.MyTrades.Save(trade));
				}

				/// <summary>
				/// This detaches the same seven handlers that were attached, so no further saves
				/// reach the record after disposal.
				/// </summary>
				protected override void DisposeManaged()
				{
					_strategy.NewOrder -= OnNewOrder;
					_strategy.OrderChanged -= OnOrderChanged;
					_strategy.OrderFailed -= OnOrderFailed;

					_strategy.NewStopOrder -= OnNewOrder;
					_strategy.StopOrderChanged -= OnOrderChanged;
					_strategy.StopOrderFailed -= OnOrderFailed;

					_strategy.NewMyTrades -= OnNewMyTrades;

					base.DisposeManaged();
				}
			}
		}

		/// <summary>
		/// Создать монитор.
		/// </summary>
		/// <param name="storage">Хранилище.</param>
		public StrategyStorageMonitor(ITradingStorage storage)
		{
			if (storage == null)
				throw new ArgumentNullException("storage");

			Storage = storage;

			// This must follow the Storage assignment, because OnAdding reads _monitor.Storage.
			Strategies = new StrategyCollectionSync(this);
		}

		/// <summary>
		/// Хранилище.
		/// </summary>
		public ITradingStorage Storage { get; private set; }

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
