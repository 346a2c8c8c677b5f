namespace StockSharp.Algo.PnL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// The open position in one security with its average price, and the profit and loss its own
	/// trades realize, in price units.
	/// </summary>
	public class SecurityPosition
	{
		private readonly object _lock = new object();
		private decimal _position;
		private decimal _averagePrice;
		private decimal _lastPrice;

		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityPosition"/>.
		/// </summary>
		public SecurityPosition(Security security)
		{
			if (security == null)
				throw new ArgumentNullException(nameof(security));

			Security = security;
		}

		/// <summary>
		/// The security.
		/// </summary>
		public Security Security { get; }

		/// <summary>
		/// The open position times the current price less the average price.
		/// </summary>
		public decimal UnrealizedValue
		{
			get
			{
				lock (_lock)
				{
					var price = Security.LastTrade?.Price ?? _lastPrice;
					return _position * (price - _averagePrice);
				}
			}
		}

		/// <summary>
		/// Take in the trade; the profit or loss of the volume it closes.
		/// </summary>
		public decimal ProcessMyTrade(MyTrade trade)
		{
			if (trade == null)
				throw new ArgumentNullException(nameof(trade));

			var price = trade.Trade.Price;
			var volume = trade.Order.Direction == Sides.Buy ? trade.Trade.Volume : -trade.Trade.Volume;

			lock (_lock)
			{
				_lastPrice = price;
				var realized = 0m;

				if (_position != 0 && Math.Sign(volume) != Math.Sign(_position))
				{
					var closed = Math.Min(Math.Abs(volume), Math.Abs(_position)) * Math.Sign(_position);
					realized = closed * (price - _averagePrice);
					_position -= closed;
					volume += closed;

					if (_position == 0)
						_averagePrice = 0;
				}

				if (volume != 0)
				{
					_averagePrice = (_averagePrice * _position + price * volume) / (_position + volume);
					_position += volume;
				}

				return realized;
			}
		}

		/// <summary>
		/// Take in the trades; the sum of their realized profit and loss.
		/// </summary>
		public decimal ProcessMyTrades(IEnumerable<MyTrade> trades)
		{
			if (trades == null)
				throw new ArgumentNullException(nameof(trades));

			return trades.Sum(ProcessMyTrade);
		}
	}
}
