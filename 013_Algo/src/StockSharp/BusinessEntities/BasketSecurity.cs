namespace StockSharp.BusinessEntities
{
	using Ecng.Collections;

	/// <summary>
	/// A security made of other securities.
	/// </summary>
	public class BasketSecurity : Security
	{
		/// <summary>
		/// The securities of the basket.
		/// </summary>
		public SynchronizedList<Security> InnerSecurities { get; } = new SynchronizedList<Security>();
	}

	/// <summary>
	/// An entry of the order log (a key of history data kinds).
	/// </summary>
	public class OrderLogItem
	{
	}

	/// <summary>
	/// A change of a security's values (a key of history data kinds).
	/// </summary>
	public class SecurityChange
	{
	}
}
