using Ecng.Serialization;

using StockSharp.Algo.Storages;
using StockSharp.BusinessEntities;

/// <summary>
/// The collection of own trades of an order.
/// </summary>
internal sealed class OrderTradeList : MyTradeList
{
	public OrderTradeList(IStorage storage, Order order)
		: base(storage)
	{
		// Only trades whose stored order id equals this order's Id belong to the list; the id is
		// read lazily.
		AddFilter(Schema.Fields["MyTrade.OrderId"], order, () => order.Id);
	}
}
