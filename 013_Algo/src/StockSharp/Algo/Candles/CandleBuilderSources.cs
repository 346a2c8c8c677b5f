namespace StockSharp.Algo.Candles
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using StockSharp.BusinessEntities;

	/// <summary>
	/// The store of values in memory.
	/// </summary>
	public class CandleBuilderContainer : ICandleBuilderContainer
	{
		private readonly List<ICandleBuilderSourceValue> _values = new List<ICandleBuilderSourceValue>();
		private readonly Dictionary<Candle, List<ICandleBuilderSourceValue>> _candleValues = new Dictionary<Candle, List<ICandleBuilderSourceValue>>();

		/// <inheritdoc />
		public IEnumerable<ICandleBuilderSourceValue> Values { get { lock (_values) return _values.ToArray(); } }

		/// <inheritdoc />
		public void AddValues(IEnumerable<ICandleBuilderSourceValue> values)
		{
			if (values == null)
				throw new ArgumentNullException(nameof(values));

			lock (_values)
				_values.AddRange(values);
		}

		/// <inheritdoc />
		public void AddValue(Candle candle, ICandleBuilderSourceValue value)
		{
			if (candle == null)
				throw new ArgumentNullException(nameof(candle));

			lock (_candleValues)
			{
				if (!_candleValues.TryGetValue(candle, out var list))
					_candleValues.Add(candle, list = new List<ICandleBuilderSourceValue>());

				list.Add(value);
			}
		}
	}

	/// <summary>
	/// A value made from a tick trade.
	/// </summary>
	public class TradeCandleBuilderSourceValue : ICandleBuilderSourceValue
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TradeCandleBuilderSourceValue"/>.
		/// </summary>
		public TradeCandleBuilderSourceValue(Trade trade)
		{
			if (trade == null)
				throw new ArgumentNullException(nameof(trade));

			Trade = trade;
			Time = trade.Time.DateTime;
		}

		/// <summary>
		/// The trade.
		/// </summary>
		public Trade Trade { get; }

		/// <inheritdoc />
		public Security Security => Trade.Security;

		/// <inheritdoc />
		public DateTime Time { get; set; }

		/// <inheritdoc />
		public decimal Price => Trade.Price;

		/// <inheritdoc />
		public decimal Volume => Trade.Volume;
	}

	/// <summary>
	/// Values from the tick trades of a connector, for the registered securities.
	/// </summary>
	public class TradeCandleBuilderSource : ICandleBuilderSource
	{
		private readonly ITrader _trader;
		private readonly HashSet<Security> _securities = new HashSet<Security>();

		/// <summary>
		/// Initializes a new instance of the <see cref="TradeCandleBuilderSource"/>.
		/// </summary>
		public TradeCandleBuilderSource(ITrader trader)
		{
			if (trader == null)
				throw new ArgumentNullException(nameof(trader));

			_trader = trader;
		}

		/// <inheritdoc />
		public event Action<IEnumerable<ICandleBuilderSourceValue>> NewValues;

		/// <inheritdoc />
		public void Init()
		{
			_trader.NewTrades += OnNewTrades;
		}

		/// <inheritdoc />
		public void Register(Security security)
		{
			lock (_securities)
				_securities.Add(security);

			_trader.RegisterTrades(security);
		}

		/// <inheritdoc />
		public void UnRegister(Security security)
		{
			lock (_securities)
				_securities.Remove(security);

			_trader.UnRegisterTrades(security);
		}

		private void OnNewTrades(IEnumerable<Trade> trades)
		{
			ICandleBuilderSourceValue[] values;

			lock (_securities)
				values = trades.Where(t => _securities.Contains(t.Security)).Select(t => new TradeCandleBuilderSourceValue(t)).ToArray();

			if (values.Length > 0)
				NewValues?.Invoke(values);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			_trader.NewTrades -= OnNewTrades;
			GC.SuppressFinalize(this);
		}
	}
}
