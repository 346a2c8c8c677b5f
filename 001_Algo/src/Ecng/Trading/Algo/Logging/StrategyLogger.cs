namespace Ecng.Trading.Algo.Logging
{
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.Algo.Strategies;

	/// <summary>
	/// Writes the messages of the strategies it holds.
	/// </summary>
	public abstract class StrategyLogger : Disposable
	{
		private sealed class StrategyList : SynchronizedList<Strategy>
		{
			private readonly StrategyLogger _logger;

			public StrategyList(StrategyLogger logger)
			{
				_logger = logger;
			}

			protected override void OnAdded(Strategy item)
			{
				base.OnAdded(item);
				item.Log += _logger.WriteMessage;
			}

			protected override void OnRemoving(Strategy item)
			{
				item.Log -= _logger.WriteMessage;
				base.OnRemoving(item);
			}

			protected override void OnClearing()
			{
				this.ForEach(s => s.Log -= _logger.WriteMessage);
				base.OnClearing();
			}
		}

		protected StrategyLogger()
		{
			Strategies = new StrategyList(this);
		}

		public ICollection<Strategy> Strategies { get; private set; }

		public abstract void WriteMessage(Strategy strategy, StrategyErrorStates errorState, string message);

		protected override void DisposeManaged()
		{
			Strategies.Clear();
			base.DisposeManaged();
		}
	}
}
