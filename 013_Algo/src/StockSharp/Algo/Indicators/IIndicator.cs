namespace StockSharp.Algo.Indicators
{
	using System;
	using System.Collections.Generic;

	using StockSharp.Algo.Candles;

	/// <summary>
	/// An indicator: turns input values into its own values.
	/// </summary>
	public interface IIndicator
	{
		/// <summary>
		/// The name.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Whether enough values were processed for the output to be meaningful.
		/// </summary>
		bool IsFormed { get; }

		/// <summary>
		/// Processes the input; the indicator's value.
		/// </summary>
		IIndicatorValue Process(IIndicatorValue input);
	}

	/// <summary>
	/// An indicator made of inner indicators.
	/// </summary>
	public interface IComplexIndicator : IIndicator
	{
		/// <summary>
		/// The inner indicators.
		/// </summary>
		IEnumerable<IIndicator> InnerIndicators { get; }
	}

	/// <summary>
	/// A value of an indicator.
	/// </summary>
	public interface IIndicatorValue
	{
		/// <summary>
		/// The indicator.
		/// </summary>
		IIndicator Indicator { get; }

		/// <summary>
		/// The value as <typeparamref name="T"/>.
		/// </summary>
		T GetValue<T>();
	}

	/// <summary>
	/// A number value.
	/// </summary>
	public class DecimalIndicatorValue : IIndicatorValue
	{
		/// <summary>
		/// Creates the value.
		/// </summary>
		public DecimalIndicatorValue(IIndicator indicator, decimal value)
		{
			Indicator = indicator;
			Value = value;
		}

		/// <inheritdoc />
		public IIndicator Indicator { get; }

		/// <summary>
		/// The number.
		/// </summary>
		public decimal Value { get; }

		/// <inheritdoc />
		public virtual T GetValue<T>() => Value is T t ? t : throw new InvalidCastException(typeof(T).Name);

		/// <inheritdoc />
		public override string ToString() => Value.ToString();
	}

	/// <summary>
	/// A candle value; as a number it is the candle's <see cref="Number"/>.
	/// </summary>
	public class CandleIndicatorValue : DecimalIndicatorValue
	{
		/// <summary>
		/// Creates the value of the candle; its number is the close price unless given.
		/// </summary>
		public CandleIndicatorValue(IIndicator indicator, Candle candle, decimal? number = null)
			: base(indicator, number ?? GetClosePrice(candle))
		{
			Candle = candle;
		}

		private static decimal GetClosePrice(Candle candle)
		{
			if (candle == null)
				throw new ArgumentNullException(nameof(candle));

			return candle.ClosePrice;
		}

		/// <summary>
		/// The candle.
		/// </summary>
		public Candle Candle { get; }

		/// <inheritdoc />
		public override T GetValue<T>() => Candle is T c ? c : base.GetValue<T>();
	}

	/// <summary>
	/// The values of a complex indicator's inner indicators.
	/// </summary>
	public class ComplexIndicatorValue : IIndicatorValue
	{
		/// <summary>
		/// Creates the value.
		/// </summary>
		public ComplexIndicatorValue(IIndicator indicator)
		{
			Indicator = indicator;
		}

		/// <inheritdoc />
		public IIndicator Indicator { get; }

		/// <summary>
		/// The inner values.
		/// </summary>
		public IDictionary<IIndicator, IIndicatorValue> InnerValues { get; } = new Dictionary<IIndicator, IIndicatorValue>();

		/// <inheritdoc />
		public T GetValue<T>() => throw new NotSupportedException();
	}

	/// <summary>
	/// The base of indicators.
	/// </summary>
	public abstract class BaseIndicator : IIndicator
	{
		/// <summary>
		/// Initializes the indicator.
		/// </summary>
		protected BaseIndicator()
		{
			Name = GetType().Name;
		}

		/// <inheritdoc />
		public string Name { get; set; }

		/// <inheritdoc />
		public bool IsFormed { get; protected set; }

		/// <inheritdoc />
		public IIndicatorValue Process(IIndicatorValue input)
		{
			if (input == null)
				throw new ArgumentNullException(nameof(input));

			return OnProcess(input);
		}

		/// <summary>
		/// Computes the value of the input.
		/// </summary>
		protected abstract IIndicatorValue OnProcess(IIndicatorValue input);

		/// <inheritdoc />
		public override string ToString() => Name;
	}
}

namespace StockSharp.Algo.Indicators.Misc
{
	using StockSharp.Algo.Candles;

	/// <summary>
	/// The volume of each candle.
	/// </summary>
	public class VolumeIndicator : BaseIndicator
	{
		/// <summary>
		/// The candle, whose number is its total volume; formed from the first candle on.
		/// </summary>
		protected override IIndicatorValue OnProcess(IIndicatorValue input)
		{
			var candle = input.GetValue<Candle>();
			IsFormed = true;
			return new CandleIndicatorValue(this, candle, candle.TotalVolume);
		}
	}
}
