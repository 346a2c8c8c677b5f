namespace Ecng.Trading.Algo.History
{
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// A storage of securities.
	/// </summary>
	public interface ISecurityStorage
	{
		IEnumerable<Security> Securities { get; }

		Security LoadById(string id);

		void Save(Security security);
	}
}
