namespace Ecng.Trading.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Базовый класс позволяющий определять текущую позицию.
	/// </summary>
	public abstract class BasePositionManager : Disposable, IPositionManager
	{
		/// <summary>
		/// A signed net quantity: a negative value is short, and zero or positive is long.
		/// </summary>
		private long _position;
		private Action _positionChanged;

		/// <summary>
		/// Все сделки.
		/// </summary>
		public abstract IEnumerable<MyTrade> Trades { get; }

		/// <summary>
		/// Создать <see cref="BasePositionManager"/>.
		/// </summary>
		protected BasePositionManager()
		{
		}

		/// <summary>
		/// Обработать события.
		/// </summary>
		public virtual void Init()
		{
			OnNewMyTrades(Trades);
		}

		/// <summary>
		/// Текущая позиция. Если отрицательная, то позиция короткая, иначе - длинная.
		/// </summary>
		public virtual long Position
		{
			get { return _position; }
			protected set
			{
				// An unchanged value does not raise PositionChanged.
				if (_position == value)
					return;

				_position = value;
				_positionChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// Событие вызывается при изменении позиции.
		/// </summary>
		public event Action PositionChanged
		{
			add { _positionChanged += value; }
			remove { _positionChanged -= value; }
		}

		/// <summary>
		/// Обработать новые сделки.
		/// </summary>
		/// <param name="trades">Сделки.</param>
		protected virtual void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// Adds the batch's net quantity to the running position; an empty batch leaves it
			// unchanged.
			Position += trades.GetPosition();
		}
	}
}
