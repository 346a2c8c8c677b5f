namespace Ecng.Trading.Algo.PnL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;
	using Ecng.Common;

	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Базовый класс позволяющий определять текущую прибыль-убыток.
	/// </summary>
	public abstract class BasePnLManager : Disposable, IPnLManager
	{
		/// <summary>
		/// Sum of the per-security terms and RelatedValue; the PnL property combines both.
		/// </summary>
		private Action _pnLChanged;
		/// <summary>
		/// Net position per security, accumulated across every batch of trades passed to
		/// OnNewMyTrades.
		/// </summary>
		private readonly SynchronizedDictionary<Security, int> _securityPos = new SynchronizedDictionary<Security, int>();
		private double _relatedValue;

		/// <summary>
		/// Все сделки.
		/// </summary>
		public abstract IEnumerable<MyTrade> Trades { get; }

		/// <summary>
		/// Позиции.
		/// </summary>
		public abstract IPositionManager PositionManager { get; }

		/// <summary>
		/// Создать <see cref="BasePnLManager"/>.
		/// </summary>
		protected BasePnLManager()
		{
		}

		/// <summary>
		/// Обработать события.
		/// </summary>
		public virtual void Init()
		{
			// Replays the trades that already exist, so the figures include history before live
			// events arrive. Calling Init twice adds them twice.
			OnNewMyTrades(Trades);
			PositionManager.Init();
		}

		/// <summary>
		/// Прибыль или убыточность позиции.
		/// </summary>
		public virtual double PnL
		{
			// Each security's PnL is computed from its net position, then RelatedValue is added.
			// The dictionary stays locked while the sum runs.
			get { return RelatedValue + _securityPos.SyncGet(p => p.Sum(s => s.Key.GetPnL(s.Value))); }
		}

		/// <summary>
		/// Базовый счет.
		/// </summary>
		public double RelatedValue
		{
			get { return _relatedValue; }
		}

		private void SetRelatedValue(double value)
		{
			_relatedValue = value;
		}

		/// <summary>
		/// Событие вызывается при изменении слагаемых <see cref="PnL"/> или <see cref="RelatedValue"/>.
		/// </summary>
		public event Action PnLChanged
		{
			add	{ _pnLChanged += value; }
			remove { _pnLChanged -= value; }
		}

		/// <summary>
		/// Обработать новые сделки.
		/// </summary>
		/// <param name="trades">Сделки.</param>
		protected virtual void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			if (trades == null)
				throw new ArgumentNullException("trades");

			// Trades are grouped by the order's security, so each security's net position is
			// updated once per batch.
			foreach (var t in from trade in trades
							  group trade by trade.Order.Security)
			{
				// add new position to the previous
				var pos = _securityPos.SafeAdd(t.Key) + t.GetPosition();
				_securityPos[t.Key] = pos;
			}

			// PnL from the whole batch accumulates into RelatedValue. trades is enumerated a
			// second time here.
			SetRelatedValue(RelatedValue + trades.GetPnL());

			// PnLChanged is raised even for an empty batch, which lets subclasses use an empty
			// call as a change notification.
			_pnLChanged.SafeInvoke();
		}
	}
}
