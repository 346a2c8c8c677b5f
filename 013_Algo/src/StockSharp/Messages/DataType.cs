namespace StockSharp.Messages
{
	using System;

	/// <summary>
	/// A kind of market data: a message type with an argument (a candle's time frame).
	/// </summary>
	public class DataType : IEquatable<DataType>
	{
		private readonly string _name;

		private DataType(string name, Type messageType, object arg)
		{
			_name = name;
			MessageType = messageType;
			Arg = arg;
		}

		/// <summary>
		/// Level1 values.
		/// </summary>
		public static DataType Level1 { get; } = new DataType(nameof(Level1), typeof(Level1ChangeMessage), null);

		/// <summary>
		/// Tick trades.
		/// </summary>
		public static DataType Ticks { get; } = new DataType(nameof(Ticks), typeof(ExecutionMessage), ExecutionTypes.Tick);

		/// <summary>
		/// Order books.
		/// </summary>
		public static DataType MarketDepth { get; } = new DataType(nameof(MarketDepth), typeof(QuoteChangeMessage), null);

		/// <summary>
		/// Order log.
		/// </summary>
		public static DataType OrderLog { get; } = new DataType(nameof(OrderLog), typeof(ExecutionMessage), ExecutionTypes.OrderLog);

		/// <summary>
		/// News.
		/// </summary>
		public static DataType News { get; } = new DataType(nameof(News), null, null);

		/// <summary>
		/// Own orders and trades.
		/// </summary>
		public static DataType Transactions { get; } = new DataType(nameof(Transactions), typeof(ExecutionMessage), ExecutionTypes.Trade);

		/// <summary>
		/// Position changes.
		/// </summary>
		public static DataType PositionChanges { get; } = new DataType(nameof(PositionChanges), typeof(PortfolioChangeMessage), null);

		/// <summary>
		/// Securities.
		/// </summary>
		public static DataType Securities { get; } = new DataType(nameof(Securities), typeof(SecurityMessage), null);

		/// <summary>
		/// Boards.
		/// </summary>
		public static DataType Board { get; } = new DataType(nameof(Board), typeof(BoardLookupMessage), null);

		/// <summary>
		/// Users.
		/// </summary>
		public static DataType Users { get; } = new DataType(nameof(Users), typeof(UserLookupMessage), null);

		/// <summary>
		/// Available time frames.
		/// </summary>
		public static DataType TimeFrames { get; } = new DataType(nameof(TimeFrames), typeof(TimeFrameLookupMessage), null);

		/// <summary>
		/// Time-frame candles of the given length.
		/// </summary>
		public static DataType TimeFrame(TimeSpan timeFrame) => new DataType("TimeFrame", typeof(TimeFrameCandleMessage), timeFrame);

		/// <summary>
		/// The message type of the data.
		/// </summary>
		public Type MessageType { get; }

		/// <summary>
		/// The argument (a candle's time frame, an execution kind).
		/// </summary>
		public object Arg { get; }

		/// <summary>
		/// Whether the data are candles.
		/// </summary>
		public bool IsCandles => MessageType != null && typeof(CandleMessage).IsAssignableFrom(MessageType);

		/// <inheritdoc />
		public bool Equals(DataType other) => other is not null && _name == other._name && Equals(Arg, other.Arg);

		/// <inheritdoc />
		public override bool Equals(object obj) => Equals(obj as DataType);

		/// <inheritdoc />
		public override int GetHashCode() => HashCode.Combine(_name, Arg);

		/// <summary>
		/// Equal kinds.
		/// </summary>
		public static bool operator ==(DataType left, DataType right) => left is null ? right is null : left.Equals(right);

		/// <summary>
		/// Different kinds.
		/// </summary>
		public static bool operator !=(DataType left, DataType right) => !(left == right);

		/// <inheritdoc />
		public override string ToString() => IsCandles ? $"{_name}:{Arg}" : _name;
	}

	/// <summary>
	/// Helpers of data types, security ids and units.
	/// </summary>
	public static class DataTypeHelper
	{
		/// <summary>
		/// The security code of the money position.
		/// </summary>
		public const string MoneySecurityCode = "MONEY";

		/// <summary>
		/// A short text of the data type: a time frame as its length in units (5m, 1h, 1d), else its name.
		/// </summary>
		public static string ToReadableString(this DataType dataType)
		{
			if (dataType == null)
				throw new ArgumentNullException(nameof(dataType));

			if (dataType.Arg is not TimeSpan tf)
				return dataType.ToString();

			if (tf.Ticks % TimeSpan.TicksPerDay == 0)
				return $"{tf.Days}d";
			if (tf.Ticks % TimeSpan.TicksPerHour == 0)
				return $"{(int)tf.TotalHours}h";
			if (tf.Ticks % TimeSpan.TicksPerMinute == 0)
				return $"{(int)tf.TotalMinutes}m";

			return $"{tf.TotalSeconds}s";
		}

		/// <summary>
		/// Whether the id is unset (no code and no board).
		/// </summary>
		public static bool IsDefault(this SecurityId securityId) => securityId.Equals(default(SecurityId));

		/// <summary>
		/// Whether the id is the money position's.
		/// </summary>
		public static bool IsMoney(this SecurityId securityId) => string.Equals(securityId.SecurityCode, MoneySecurityCode, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// The sign written after a value of the unit: % for percent, s for steps, none for absolute.
		/// </summary>
		public static string GetTypeSuffix(this UnitTypes type)
		{
			switch (type)
			{
				case UnitTypes.Absolute:
					return string.Empty;
				case UnitTypes.Percent:
					return "%";
				case UnitTypes.Step:
					return "s";
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// An adapter made with the type's parameterless constructor.
		/// </summary>
		public static IMessageAdapter CreateAdapter(this Type adapterType)
		{
			if (adapterType == null)
				throw new ArgumentNullException(nameof(adapterType));

			return (IMessageAdapter)Activator.CreateInstance(adapterType);
		}
	}
}
