namespace StockSharp.Algo.Positions
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// The base position calculation manager in absolute value.
	/// </summary>
	public abstract class BasePositionManager : Disposable, IPositionManager
	{
		private decimal _position;
		private Action _positionChanged;

		/// <summary>
		/// History of own trades.
		/// </summary>
		public abstract IEnumerable<MyTrade> Trades { get; }

		/// <summary>
		/// Initialize manager.
		/// </summary>
		public virtual void Init()
		{
			// Init runs the whole history through the same path as new trades, so it adds to any
			// position already held.
			ProcessNewMyTrades(Trades);
		}

		#region IPositionManager Members

		/// <summary>
		/// Current position in absolute value.
		/// </summary>
		public virtual decimal Position
		{
			get { return _position; }
			set
			{
				// Equal values raise no event, so listeners fire only on a real change.
				if (_position == value)
					return;

				_position = value;
				_positionChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// The single position, with no security.
		/// </summary>
		public IEnumerable<KeyValuePair<Security, decimal>> Positions => new[] { new KeyValuePair<Security, decimal>(null, Position) };

		/// <summary>
		/// Position was changed.
		/// </summary>
		public event Action PositionChanged
		{
			add { _positionChanged += value; }
			remove { _positionChanged -= value; }
		}

		#endregion

		/// <summary>
		/// Process new trades.
		/// </summary>
		/// <param name="trades">New trades.</param>
		protected virtual void ProcessNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// The position is cumulative; each batch adds its net volume to the running total.
			Position += trades.GetPosition();
		}
	}
}
