using Ecng.Serialization;

using StockSharp.Algo.Storages;
using StockSharp.BusinessEntities;

/// <summary>
/// The collection of own trades of a security.
/// </summary>
internal sealed class SecurityTradeList : MyTradeList
{
	public SecurityTradeList(IStorage storage, Security security)
		: base(storage)
	{
		// Restricts trades to this security; the id is read through a delegate when the filter
		// runs.
		AddFilter(Schema.Fields["MyTrade.SecurityId"], security, () => security.Id);
	}
}
