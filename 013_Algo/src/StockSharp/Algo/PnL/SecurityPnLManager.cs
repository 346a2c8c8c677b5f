namespace StockSharp.Algo.PnL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Common;

	using StockSharp.Algo.Strategies;
	using StockSharp.BusinessEntities;

	/// <summary>
	/// The instrument profitability manager in a positions context.
	/// </summary>
	public class SecurityPnLManager : BasePnLManager
	{
		private readonly SecurityPosition _position;
		private decimal _relatedValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityPnLManager"/>.
		/// </summary>
		/// <param name="security">Instrument.</param>
		public SecurityPnLManager(Security security)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			// The connection is required because both event subscriptions and Init read trades
			// through it.
			if (security.Trader == null)
				throw new ArgumentException("Instrument without connection!", nameof(security));

			_position = new SecurityPosition(security);
			Security = security;
			Security.Trader.NewMyTrades += OnNewMyTrades;
			Security.Trader.SecuritiesChanged += OnSecuritiesChanged;
		}

		/// <summary>
		/// Instrument.
		/// </summary>
		public Security Security { get; }

		/// <summary>
		/// Profitability.
		/// </summary>
		public override decimal PnL
		{
			get { return RelatedValue + _position.UnrealizedValue; }
			// Unlike the basket manager, setting PnL raises no change notification.
			set { _relatedValue = value; }
		}

		/// <summary>
		/// The related value (commission, securities exchange etc.).
		/// </summary>
		public override decimal RelatedValue
		{
			get { return _relatedValue; }
		}

		/// <summary>
		/// Initialize manager.
		/// </summary>
		public override void Init()
		{
			// Init replaces the related value with the realized result of all existing trades for
			// this instrument, so calling it twice does not double count.
			_relatedValue = _position.ProcessMyTrades(Security.Trader.MyTrades.Filter(Security));
			base.Init();
		}

		private void OnNewMyTrades(IEnumerable<MyTrade> trades)
		{
			// Trades of other instruments are dropped before they reach the position.
			_relatedValue += _position.ProcessMyTrades(trades.Filter(Security));

			RaisePnLChanged();
		}

		private void OnSecuritiesChanged(IEnumerable<Security> securities)
		{
			// Only changes to this manager's instrument trigger a notification.
			if (securities.Contains(Security))
				RaisePnLChanged();
		}

		/// <summary>
		/// When tha manager is disposing, the event Disposed is called.
		/// </summary>
		protected override void DisposeManaged()
		{
			Security.Trader.NewMyTrades -= OnNewMyTrades;
			Security.Trader.SecuritiesChanged -= OnSecuritiesChanged;
			base.DisposeManaged();
		}
	}
}
