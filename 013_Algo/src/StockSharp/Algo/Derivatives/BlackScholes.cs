namespace StockSharp.Algo.Derivatives
{
	using System;
	using System.Linq;

	using StockSharp.BusinessEntities;
	using StockSharp.Messages;

	/// <summary>
	/// The Black–Scholes premium of an option (no interest rate).
	/// </summary>
	public class BlackScholes
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BlackScholes"/>.
		/// </summary>
		/// <param name="option">The option.</param>
		public BlackScholes(Security option)
		{
			if (option == null)
				throw new ArgumentNullException(nameof(option));

			Option = option;
			SecurityPriceMode = s =>
			{
				var price = s?.LastTrade?.Price;

				if (price == null)
					throw new InvalidOperationException("The underlying security has no last trade.");

				return price.Value;
			};
		}

		/// <summary>
		/// The option.
		/// </summary>
		public Security Option { get; }

		/// <summary>
		/// The underlying security among the option's connector's securities, or null.
		/// </summary>
		public Security UnderlyingSecurity => Option.Trader?.Securities.FirstOrDefault(s => s.Id == Option.UnderlyingSecurityId);

		/// <summary>
		/// How the underlying's price is taken; by default its last trade price.
		/// </summary>
		public Func<Security, decimal> SecurityPriceMode { get; set; }

		/// <summary>
		/// The premium of the option.
		/// </summary>
		public decimal Premium()
		{
			if (Option.OptionType == null || Option.ExpiryDate == null || Option.Strike <= 0)
				throw new InvalidOperationException($"{Option} is not an option.");

			var s = (double)SecurityPriceMode(UnderlyingSecurity);
			var k = (double)Option.Strike;
			var isCall = Option.OptionType == OptionTypes.Call;
			var years = (Option.ExpiryDate.Value - DateTimeOffset.Now).TotalDays / 365;
			var sigma = (double)Option.Volatility / 100;

			if (years <= 0 || sigma <= 0)
				return (decimal)Math.Max(isCall ? s - k : k - s, 0);

			var deviation = sigma * Math.Sqrt(years);
			var d1 = (Math.Log(s / k) + deviation * deviation / 2) / deviation;
			var d2 = d1 - deviation;

			var premium = isCall
				? s * NormalCdf(d1) - k * NormalCdf(d2)
				: k * NormalCdf(-d2) - s * NormalCdf(-d1);

			return (decimal)premium;
		}

		private static double NormalCdf(double x)
		{
			// Abramowitz and Stegun 26.2.17 (error below 7.5e-8).
			var t = 1 / (1 + 0.2316419 * Math.Abs(x));
			var density = Math.Exp(-x * x / 2) / Math.Sqrt(2 * Math.PI);
			var tail = density * t * (0.319381530 + t * (-0.356563782 + t * (1.781477937 + t * (-1.821255978 + t * 1.330274429))));
			return x >= 0 ? 1 - tail : tail;
		}
	}
}
