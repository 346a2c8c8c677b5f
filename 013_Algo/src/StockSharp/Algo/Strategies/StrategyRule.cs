namespace StockSharp.Algo.Strategies
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	/// <summary>
	/// A rule of a strategy: a condition that, once added to a strategy, runs its actions each time
	/// it is met.
	/// </summary>
	public abstract class StrategyRule : Disposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StrategyRule"/>.
		/// </summary>
		protected StrategyRule()
		{
			Name = GetType().Name;
		}

		/// <summary>
		/// The name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The strategy the rule was added to; null before.
		/// </summary>
		public Strategy Strategy { get; internal set; }

		/// <summary>
		/// Whether the rule leaves its strategy after the first activation.
		/// </summary>
		public bool IsOnce { get; protected set; }

		/// <inheritdoc />
		public override string ToString() => Name;
	}

	/// <summary>
	/// A rule whose activation carries a value of <typeparamref name="TArg"/>.
	/// </summary>
	public abstract class StrategyRule<TArg> : StrategyRule
	{
		private readonly List<Action<TArg>> _actions = new List<Action<TArg>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="StrategyRule{TArg}"/>.
		/// </summary>
		protected StrategyRule()
		{
		}

		/// <summary>
		/// The condition is met: run the actions when the rule is in a strategy; a rule made
		/// <see cref="Once"/> then leaves the strategy and is disposed.
		/// </summary>
		protected void Activate(TArg arg)
		{
			var strategy = Strategy;

			if (strategy == null || IsDisposed)
				return;

			Action<TArg>[] actions;

			lock (_actions)
				actions = _actions.ToArray();

			foreach (var action in actions)
				action(arg);

			if (IsOnce)
			{
				strategy.Rules.Remove(this);
				Dispose();
			}
		}

		/// <summary>
		/// Run the action on each activation.
		/// </summary>
		public StrategyRule<TArg> Do(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			return Do(_ => action());
		}

		/// <summary>
		/// Run the action with the activation's value on each activation.
		/// </summary>
		public StrategyRule<TArg> Do(Action<TArg> action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			lock (_actions)
				_actions.Add(action);

			return this;
		}

		/// <summary>
		/// Leave the strategy after the first activation.
		/// </summary>
		public StrategyRule<TArg> Once()
		{
			IsOnce = true;
			return this;
		}

		/// <summary>
		/// Add the rule to the strategy.
		/// </summary>
		public StrategyRule<TArg> Apply(Strategy strategy) => strategy.When(this);
	}
}
