namespace Ecng.Trading.Algo.Logging
{
	using System.Collections.Generic;

	using Ecng.Collections;
	using Ecng.Common;
	using Ecng.Trading.Algo.Strategies;

	/// <summary>
	/// Записывает сообщения стратегий, которые в нем содержатся.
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

		/// <summary>
		/// Создать <see cref="StrategyLogger"/>.
		/// </summary>
		protected StrategyLogger()
		{
			Strategies = new StrategyList(this);
		}

		/// <summary>
		/// Стратегии, сообщения которых записываются; при добавлении стратегии логгер подписывается на ее сообщения, при удалении - отписывается.
		/// </summary>
		public ICollection<Strategy> Strategies { get; private set; }

		/// <summary>
		/// Записать сообщение стратегии.
		/// </summary>
		/// <param name="strategy">Стратегия.</param>
		/// <param name="errorState">Уровень сообщения.</param>
		/// <param name="message">Текст сообщения.</param>
		public abstract void WriteMessage(Strategy strategy, StrategyErrorStates errorState, string message);

		/// <summary>
		/// Отписаться от сообщений всех стратегий.
		/// </summary>
		protected override void DisposeManaged()
		{
			Strategies.Clear();
			base.DisposeManaged();
		}
	}
}
