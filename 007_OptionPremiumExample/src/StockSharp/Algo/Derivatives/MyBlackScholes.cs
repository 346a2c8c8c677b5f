/*
 * Extends BlackScholes so the underlying price comes from the argument to Premium: it is stored in
 * a static field that the SecurityPriceMode delegate returns.
 */
namespace StockSharp.Algo.Derivatives
{
	using System;

	using StockSharp.BusinessEntities;

	public class MyBlackScholes : BlackScholes
	{
		private static decimal _underlyingPrice;

		public MyBlackScholes(Security option)
			: base(option)
		{
			SecurityPriceMode = SecurityMiscPrice;
		}

		public static readonly Func<Security, decimal> SecurityMiscPrice = s => UnderlyingPrice;

		private static decimal UnderlyingPrice
		{
			get { return _underlyingPrice; }
			set { _underlyingPrice = value; }
		}

		public decimal Premium(decimal price)
		{
			// The field is static, so every instance sees the last price set.
			UnderlyingPrice = price;

			return Premium();
		}
	}
}
