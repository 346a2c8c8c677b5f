/*
 * Runs condition-driven rules inside a strategy. When registers a token holding a condition, and
 * each processing pass checks every token, runs the action of those whose condition holds, and
 * drops a token once its finish check returns true. Helper extensions turn order and position
 * operations into deferred actions or child-strategy factories that can be passed to such tokens.
 * Protect builds a nested ActionStrategy that watches an order's fills, starts a paired
 * take-profit and stop-loss for each new fill, and stops once the whole order volume is handled
 * and its children have ended.
 */
namespace Ecng.Trading.Algo.Strategies
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Trading.BusinessEntities;
	using Ecng.Common;

	public class ActionStrategy : Strategy
	{
		/// <summary>
		/// Read and changed under the list's lock: Tokens copies it, and OnProcess iterates and
		/// removes inside SyncDo.
		/// </summary>
		private readonly SynchronizedList<ActionToken> _tokens = new SynchronizedList<ActionToken>();

		public ActionStrategy()
		{
		}

		public IEnumerable<ActionToken> Tokens
		{
			get
			{
				// Returns a snapshot array, so callers can enumerate it while tokens are added or
				// removed.
				return _tokens.SyncGet(s => s.ToArray());
			}
		}

		public ActionToken When(Func<bool> condition)
		{
			var token = new ActionToken(condition);
			_tokens.Add(token);
			return token;
		}

		public bool Delete(ActionToken token)
		{
			if (token == null)
				throw new ArgumentNullException("token");

			// Returns false when the token was never registered or was already removed after
			// finishing.
			return _tokens.Remove(token);
		}

		protected override StrategyProcessResults OnProcess()
		{
			// Once the strategy leaves the running state, processing asks to stop and no token is
			// evaluated.
			if (ProcessState != StrategyProcessStates.Runned)
				return StrategyProcessResults.Stop;

			_tokens.SyncDo(tokens =>
			{
				// Iterates a copy because a finished token is removed from the live list inside
				// this loop; enumerating the list itself would fail on that change.
				foreach (var token in tokens.ToArray())
				{
					// A token with neither a plain action nor a result-returning action has
					// nothing to run and is skipped without evaluating its condition.
					if (token.GetAction() == null && token.GetResultAction() == null)
						continue;

					if (!token.GetInitialCondition()())
						continue;

					AddLog(StrategyErrorStates.None, "condition");

					// The plain action takes precedence: if both are set, only it and its
					// activated handler run, and the result action is ignored.
					if (token.GetAction() != null)
					{
						token.GetAction()();

						if (token.GetActivatedHandler() != null)
							token.GetActivatedHandler()();
					}
					else if (token.GetResultAction() != null)
					{
						var res = token.GetResultAction()();

						if (token.GetActivatedObjectHandler() != null)
							token.GetActivatedObjectHandler()(res);
					}

					// Checked only after a condition held and its action ran, so a token whose
					// condition never holds stays registered.
					if (token.GetCanFinish()())
					{
						tokens.Remove(token);
						AddLog(StrategyErrorStates.None, "token_removed");
					}
				}
			});

			// Continue is returned even when every token has been removed, so the strategy keeps
			// running with an empty list.
			return StrategyProcessResults.Continue;
		}
	}

	public static class ActionStrategyActionHelper
	{
		/// <summary>
		/// Builds a deferred call; nothing reaches the strategy until the returned action is
		/// invoked.
		/// </summary>
		public static Action Register(this Strategy strategy, Order order)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");
			if (order == null)
				throw new ArgumentNullException("order");

			return () => strategy.RegisterOrder(order);
		}

		public static Action ReRegister(this Strategy strategy, Order oldOrder, Order newOrder)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");
			if (oldOrder == null)
				throw new ArgumentNullException("oldOrder");
			if (newOrder == null)
				throw new ArgumentNullException("newOrder");

			return () => strategy.ReRegisterOrder(oldOrder, newOrder);
		}

		/// <summary>
		/// Unlike Register and ReRegister, cancellation goes to the strategy's Trader rather than
		/// through a strategy method.
		/// </summary>
		public static Action Cancel(this Strategy strategy, Order order)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");
			if (order == null)
				throw new ArgumentNullException("order");

			return () => strategy.Trader.CancelOrder(order);
		}

		/// <summary>
		/// Закрывает открытая позиция путем создания маркет заявки.
		/// </summary>
		/// <param name="strategy">Стратегия.</param>
		/// <returns>Created strategy on opposite position.</returns>
		public static Func<Strategy> ClosePosition(this Strategy strategy)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			// Position is read when the returned function runs, so it closes whatever is open
			// then; flat returns null. Example: position -3 gives a Buy of 3 at price 0 in a new
			// MarketQuotingStrategy added as a child.
			return () =>
			{
				var position = strategy.PositionManager.Position;
				if (position == 0)
					return null;

				var s = new MarketQuotingStrategy(
					strategy.CreateOrder(
						position > 0 ? OrderDirections.Sell : OrderDirections.Buy,
						0,
						(int)position.Abs()),
					new Unit(),
					new Unit());

				strategy.ChildStrategies.Add(s);

				return s;
			};
		}

		/// <summary>
		/// Открывает позицию требуемого размера при помощи маркет заявки.
		/// </summary>
		/// <param name="strategy">Стратегия.</param>
		/// <param name="finishPosition">Требуемый размер позиции.</param>
		/// <returns>Созданная стратегия.</returns>
		public static Func<Strategy> OpenPosition(this Strategy strategy, int finishPosition)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			// Uses the position at call time: target 5 with current 2 gives diff 3 and a Buy of 3;
			// target 1 with current 4 gives diff -3 and a Sell of 3; equal values return null and
			// create nothing.
			return () =>
			{
				var currPos = strategy.PositionManager.Position;
				if (finishPosition == currPos)
					return null;

				// сколько нужно добрать
				var diff = finishPosition - currPos;
				// величина добора до нужного уровня
				var vol = diff.Abs();

				var s = new MarketQuotingStrategy(
					strategy.CreateOrder(
						finishPosition < currPos ? OrderDirections.Sell : OrderDirections.Buy,
						0,
						(int)vol),
					new Unit(),
					new Unit());

				strategy.ChildStrategies.Add(s);

				return s;
			};
		}

		public static Func<Strategy> Protect(this Strategy strategy, Order order, Unit takePriceDelta, Unit stopPriceDelta)
		{
			// Each fill gets a take-profit and a stop-loss built with the same fixed price deltas.
			return strategy.Protect(order, t => new TakeProfitStrategy(t, takePriceDelta), t => new StopLossStrategy(t, stopPriceDelta));
		}

		public static Func<Strategy> Protect(this Strategy strategy, Order order, Func<MyTrade, TakeProfitStrategy> takeProfit, Func<MyTrade, StopLossStrategy> stopLoss)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (takeProfit == null)
				throw new ArgumentNullException("takeProfit");
			if (stopLoss == null)
				throw new ArgumentNullException("stopLoss");

			// Each invocation adds a new ProtectStrategy child, so calling the returned function
			// twice protects the same order twice.
			return () =>
			{
				// allTrades is true here, so fills are protected one by one rather than merged
				// into the aggregated trade.
				var protect = new ProtectStrategy(order, takeProfit, stopLoss, true)
				{
					IsParallel = true
				};

				strategy.ChildStrategies.Add(protect);

				return protect;
			};
		}

		private sealed class ProtectStrategy : ActionStrategy
		{
			/// <summary>
			/// Collects fills into one trade whose volume is their sum and whose price comes from
			/// GetAveragePrice over all of them.
			/// </summary>
			internal sealed class AggregatedTrade : Trade
			{
				private readonly SynchronizedList<MyTrade> _trades = new SynchronizedList<MyTrade>();

				public AggregatedTrade()
				{
				}

				public void AddTrades(IEnumerable<MyTrade> trades)
				{
					if (trades == null)
						throw new ArgumentNullException("trades");

					_trades.AddRange(trades);

					// Recomputed over every fill added so far, not only the new ones.
					Price = _trades.GetAveragePrice();
					Volume = _trades.Sum(mt => mt.Trade.Volume);
				}
			}

			private readonly MyTrade _myTrade;
			private readonly Order _order;
			private readonly Func<MyTrade, TakeProfitStrategy> _takeProfit;
			private readonly Func<MyTrade, StopLossStrategy> _stopLoss;
			/// <summary>
			/// Fills already processed, so a fill seen again on a later pass does not get a second
			/// pair of protective strategies.
			/// </summary>
			private readonly SynchronizedSet<MyTrade> _handledTrades = new SynchronizedSet<MyTrade>();
			private readonly bool _allTrades;
			private bool _isCompleted;

			public ProtectStrategy(Order order, Func<MyTrade, TakeProfitStrategy> takeProfit, Func<MyTrade, StopLossStrategy> stopLoss, bool allTrades)
			{
				if (order == null)
					throw new ArgumentNullException("order");
				if (takeProfit == null)
					throw new ArgumentNullException("takeProfit");
				if (stopLoss == null)
					throw new ArgumentNullException("stopLoss");

				_order = order;
				_takeProfit = takeProfit;
				_stopLoss = stopLoss;
				_allTrades = allTrades;

				// The aggregated fill is filled only when allTrades is false.
				_myTrade = new MyTrade { Order = order, Trade = new AggregatedTrade() };

				// The token fires when the order has new trades, runs OnNewTrades, and is kept for
				// repeated use with _isCompleted as its finish condition.
				When(ActionStrategyConditionHelper.NewTrades(order)).Do(OnNewTrades).MakePeriodical(() => _isCompleted);
			}

			private void OnNewTrades()
			{
				OnNewTrades(Trader.MyTrades.Filter(_order));
			}

			private void OnNewTrades(IEnumerable<MyTrade> trades)
			{
				// Drops fills already handled and materializes the result, so adding them to the
				// set below does not change what the filter yields.
				trades = trades.Where(mt => !_handledTrades.Contains(mt)).ToArray();
				_handledTrades.AddRange(trades);

				// Completion needs the handled volume to equal the order volume exactly; e.g.
				// order 10 filled as 4 then 6 completes on the second pass.
				_isCompleted = _handledTrades.Sum(mt => mt.Trade.Volume) == _order.Volume;

				if (!_allTrades)
				{
					((AggregatedTrade)_myTrade.Trade).AddTrades(trades);

					return;
				}

				// The outer batch uses All mode; each inner batch uses First mode and holds one
				// fill's take-profit and stop-loss, all set to run in parallel.
				var batch = new BatchStrategy(BatchFinishModes.All) { IsParallel = true };

				batch.ChildStrategies.AddRange(trades.Select(trade =>
				{
					var childBatch = new BatchStrategy(BatchFinishModes.First) { IsParallel = true };

					var takeProfitStrategy = _takeProfit(trade);
					var stopLossStrategy = _stopLoss(trade);

					takeProfitStrategy.IsParallel = stopLossStrategy.IsParallel = true;

					childBatch.ChildStrategies.Add(takeProfitStrategy);
					childBatch.ChildStrategies.Add(stopLossStrategy);

					return childBatch;
				}).Cast<Strategy>());

				ChildStrategies.Add(batch);
			}

			protected override StrategyProcessResults OnProcess()
			{
				// Stops only after the whole order is handled and no child strategies remain;
				// otherwise the base keeps processing tokens.
				if (_isCompleted && ChildStrategies.Count == 0)
					return StrategyProcessResults.Stop;

				return base.OnProcess();
			}
		}
	}
}
