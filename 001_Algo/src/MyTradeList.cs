/*
 * Trade lists narrowed by one filter on the Security or Order schema field, each passing the
 * entity and a callback that yields its Id.
 */
using Ecng.Serialization;
using Ecng.Trading.Algo.Storages;
using Ecng.Trading.BusinessEntities;

sealed class SecurityTradeList : MyTradeList
{
	public SecurityTradeList(IStorage storage,Security sec)
		: base(storage)
	{
		AddFilter(Schema.Fields["Security"], sec, () => sec.Id);
	}
}
sealed class OrderTradeList : MyTradeList
{
	public OrderTradeList(IStorage storage,Order order)
		: base(storage)
	{
		AddFilter(Schema.Fields["Order"], order, () => order.Id);
	}
}
