namespace Ecng.Trading.BusinessEntities
{
	using System;

	/// <summary>
	/// Заявка, отвергнутая торговой системой, и причина отказа.
	/// </summary>
	public class OrderFail
	{
		/// <summary>
		/// Заявка.
		/// </summary>
		public Order Order { get; set; }

		/// <summary>
		/// Причина отказа.
		/// </summary>
		public Exception Error { get; set; }
	}
}
