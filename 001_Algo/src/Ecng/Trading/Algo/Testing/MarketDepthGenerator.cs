namespace Ecng.Trading.Algo.Testing
{
	using System;

	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Генератор биржевого стакана.
	/// </summary>
	public abstract class MarketDepthGenerator : MarketDataGenerator<MarketDepth, MarketDepthGeneratorSettings>
	{
		/// <summary>
		/// Создать <see cref="MarketDepthGenerator"/>.
		/// </summary>
		protected MarketDepthGenerator()
			: this(new MarketDepthGeneratorSettings())
		{
		}

		/// <summary>
		/// Создать <see cref="MarketDepthGenerator"/>.
		/// </summary>
		/// <param name="settings">Настройки генератора.</param>
		protected MarketDepthGenerator(MarketDepthGeneratorSettings settings)
			: base(settings)
		{

		}

		/// <summary>
		/// Сгенерировать стакан.
		/// </summary>
		/// <param name="security">Инструмент торгов.</param>
		/// <param name="trades">Сделки на рынке.</param>
		/// <returns>Биржевой стакан.</returns>
		public MarketDepth Generate(Security security, System.Collections.Generic.IEnumerable<Trade> trades)
		{
			// Builds a fresh depth. The abstract overload instead fills a depth supplied by the
			// caller.
			var depth = new MarketDepth(security);

			Generate(depth, security, trades);

			return depth;
		}

		/// <summary>
		/// Создать котировку.
		/// </summary>
		/// <param name="security">Инструмент торгов.</param>
		/// <param name="startPrice">Стартовая цена, от которой отсчитывается отступ.</param>
		/// <param name="direction">Торговое направление котировки.</param>
		/// <returns>Котировка.</returns>
		protected Quote CreateQuote(Security security, double startPrice, OrderDirections direction)
		{
			if (security == null)
				throw new ArgumentNullException("security");

			// A zero step would place every generated quote at the start price.
			if (security.MinStepSize == 0)
				throw new ArgumentException(LocalizedStrings.MinStepZero, "security");

			// Sell quotes go above the start price and buy quotes below it, by 1 to
			// MaxPriceStepCount steps. Example: start 100, step 0.5, 3 steps, sell gives 101.5.
			// The result is then rounded to the price step.
			return new Quote
			{
				OrderDirection = direction,
				Price = TraderHelper.ShrinkPrice(security, startPrice +
							((direction == OrderDirections.Sell) ? 1 : -1) *
							(RandomGen.GetInt(1, Settings.MaxPriceStepCount) * security.MinStepSize), ShrinkRules.Auto),
				Security = security,
				Volume = RandomGen.GetInt(1, Settings.MaxVolume),
			};
		}
	}

	/// <summary>
	/// Настройки генератора биржевого стакана.
	/// </summary>
	public class MarketDepthGeneratorSettings : MarketDataGeneratorSettings
	{
		private int _maxBidsDepth;
		private int _maxAsksDepth;

		/// <summary>
		/// Создать <see cref="MarketDepthGeneratorSettings"/>.
		/// </summary>
		public MarketDepthGeneratorSettings()
		{
			// These values cap how many levels may be generated on each side of the book.
			MaxBidsDepth = 10;
			MaxAsksDepth = 10;
		}

		/// <summary>
		/// Максимальная глубина спроса. По умолчанию равна 10.
		/// </summary>
		public int MaxBidsDepth
		{
			get { return _maxBidsDepth; }
			set { _maxBidsDepth = value; }
		}

		/// <summary>
		/// Максимальная глубина предложения. По умолчанию равна 10.
		/// </summary>
		public int MaxAsksDepth
		{
			get { return _maxAsksDepth; }
			set { _maxAsksDepth = value; }
		}
	}
}
