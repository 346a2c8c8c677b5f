namespace StockSharp.Algo.History
{
	using System;

	using Ecng.Common;

	using StockSharp.Algo.Storages;

	/// <summary>
	/// The base of the sources of history data.
	/// </summary>
	public abstract class BaseHistorySource : Disposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseHistorySource"/>.
		/// </summary>
		protected BaseHistorySource(ISecurityStorage securityStorage)
		{
			if (securityStorage == null)
				throw new ArgumentNullException(nameof(securityStorage));

			SecurityStorage = securityStorage;
		}

		/// <summary>
		/// The stored securities.
		/// </summary>
		public ISecurityStorage SecurityStorage { get; }
	}
}
