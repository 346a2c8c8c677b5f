namespace StockSharp.Algo.Commissions
{
	/// <summary>
	/// A rule of the commission on trades.
	/// </summary>
	public abstract class CommissionRule
	{
		/// <summary>
		/// A copy of the rule.
		/// </summary>
		public abstract CommissionRule Clone();
	}
}
