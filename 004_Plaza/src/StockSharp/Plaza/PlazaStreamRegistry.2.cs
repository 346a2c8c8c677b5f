/*
 * Builds a fixed set of named PlazaStream objects in an internal constructor and exposes them both
 * as individual readonly fields and as the AllStreams array. Each stream's name comes from
 * ResourceStrings.DecodeString with a numeric key, so the readable name is not in this file. The
 * fields are assigned first, and AllStreams is then filled from them. Code that needs one stream
 * reads its field, while code that must act on every stream walks the array. Nothing is created
 * lazily: all 34 streams exist as soon as the registry does.
 */
namespace StockSharp.Plaza
{
	/// <summary>
	/// Because the fields are readonly, the set of streams cannot be swapped after construction.
	/// Adding a stream takes a new field, a constructor assignment and an entry in AllStreams.
	/// </summary>
	public class PlazaStreamRegistry
	{
		/// <summary>
		/// <see cref="PlazaStream"/> for all defined streams.
		/// </summary>
		public readonly PlazaStream[] AllStreams;
		/// <summary>
		/// Named streams for direct access. Each one is also listed in AllStreams, so a stream
		/// added here but left out of the array would be missed by code that loops over the array.
		/// </summary>
		public readonly PlazaStream TradeFuture;
		public readonly PlazaStream TradeOption;
		public readonly PlazaStream OrdersLog;
		public readonly PlazaStream OrderBookFuture;
		public readonly PlazaStream OrderBookOption;
		public readonly PlazaStream CommonFuture;
		public readonly PlazaStream CommonOption;
		public readonly PlazaStream Aggregation20Future;
		public readonly PlazaStream Aggregation20Option;
		public readonly PlazaStream Aggregation50Future;
		public readonly PlazaStream Aggregation50Option;
		public readonly PlazaStream Aggregation5Future;
		public readonly PlazaStream Aggregation5Option;
		public readonly PlazaStream Positions;
		public readonly PlazaStream Portfolios;
		public readonly PlazaStream InfoFuture;
		public readonly PlazaStream InfoOption;
		public readonly PlazaStream MiscInfo;
		public readonly PlazaStream MarketMaking;
		public readonly PlazaStream ClearingMoney;
		public readonly PlazaStream Clearing;
		public readonly PlazaStream Index;
		public readonly PlazaStream IndexLog;
		public readonly PlazaStream VarMargin;
		public readonly PlazaStream Volatility;
		public readonly PlazaStream Info;

		/// <summary>
		/// Second group of streams, set up and listed in AllStreams the same way as those above.
		/// </summary>
		public readonly PlazaStream McxTradesSpot;
		public readonly PlazaStream McxTradesCurrency;

		public readonly PlazaStream McxCommonSpot;
		public readonly PlazaStream McxCommonCurrency;

		public readonly PlazaStream McxAggrSpot;
		public readonly PlazaStream McxAggrCurrency;

		public readonly PlazaStream McxInfoSpot;
		public readonly PlazaStream McxInfoCurrency;
		
		/// <summary>
		/// Internal, so only code in this assembly can build a registry; callers elsewhere work
		/// with an existing instance.
		/// </summary>
		internal PlazaStreamRegistry()
		{
			// Each numeric key is passed to DecodeString to get the name handed to the PlazaStream
			// constructor. All 34 keys here are distinct.
			TradeFuture = new PlazaStream(ResourceStrings.DecodeString(1600592013));
			TradeOption = new PlazaStream(ResourceStrings.DecodeString(1600592099));
			OrdersLog = new PlazaStream(ResourceStrings.DecodeString(1600592089));
			OrderBookFuture = new PlazaStream(ResourceStrings.DecodeString(1600591921));
			OrderBookOption = new PlazaStream(ResourceStrings.DecodeString(1600591891));
			CommonFuture = new PlazaStream(ResourceStrings.DecodeString(1600591989));
			CommonOption = new PlazaStream(ResourceStrings.DecodeString(1600591976));
			Aggregation20Future = new PlazaStream(ResourceStrings.DecodeString(1600591951));
			Aggregation20Option = new PlazaStream(ResourceStrings.DecodeString(1600592290));
			Aggregation50Future = new PlazaStream(ResourceStrings.DecodeString(1600592281));
			Aggregation50Option = new PlazaStream(ResourceStrings.DecodeString(1600592380));
			Aggregation5Future = new PlazaStream(ResourceStrings.DecodeString(1600592339));
			Aggregation5Option = new PlazaStream(ResourceStrings.DecodeString(1600592329));
			Portfolios = new PlazaStream(ResourceStrings.DecodeString(1600592175));
			Positions = new PlazaStream(ResourceStrings.DecodeString(1600592153));
			InfoFuture = new PlazaStream(ResourceStrings.DecodeString(1600592242));
			InfoOption = new PlazaStream(ResourceStrings.DecodeString(1600592235));
			MiscInfo = new PlazaStream(ResourceStrings.DecodeString(1600592192));
			MarketMaking = new PlazaStream(ResourceStrings.DecodeString(1600592550));
			Clearing = new PlazaStream(ResourceStrings.DecodeString(1600592530));
			ClearingMoney = new PlazaStream(ResourceStrings.DecodeString(1600592527));
			Index = new PlazaStream(ResourceStrings.DecodeString(1600592612));
			IndexLog = new PlazaStream(ResourceStrings.DecodeString(1600592593));
			Volatility = new PlazaStream(ResourceStrings.DecodeString(1600592585));
			VarMargin = new PlazaStream(ResourceStrings.DecodeString(1600592416));
			Info = new PlazaStream(ResourceStrings.DecodeString(1600592412));
			McxTradesSpot = new PlazaStream(ResourceStrings.DecodeString(1600592502));
			McxTradesCurrency = new PlazaStream(ResourceStrings.DecodeString(1600592493));
			McxCommonSpot = new PlazaStream(ResourceStrings.DecodeString(1600592450));
			McxCommonCurrency = new PlazaStream(ResourceStrings.DecodeString(1600592806));
			McxAggrSpot = new PlazaStream(ResourceStrings.DecodeString(1600592796));
			McxAggrCurrency = new PlazaStream(ResourceStrings.DecodeString(1600592884));
			McxInfoSpot = new PlazaStream(ResourceStrings.DecodeString(1600592878));
			McxInfoCurrency = new PlazaStream(ResourceStrings.DecodeString(1600592838));

			// This must come after all the assignments above, because a field read before it is
			// set would put its unassigned default into the array. The array order differs from
			// the field declaration order, for example Portfolios before Positions and Volatility
			// before VarMargin. Any code that relies on array indexes must use this order.
			AllStreams = new[]
			{
				TradeFuture,
				TradeOption,
				OrdersLog,
				OrderBookFuture,
				OrderBookOption,
				CommonFuture,
				CommonOption,
				Aggregation20Future,
				Aggregation20Option,
				Aggregation50Future,
				Aggregation50Option,
				Aggregation5Future,
				Aggregation5Option,
				Portfolios,
				Positions,
				InfoFuture,
				InfoOption,
				MiscInfo,
				MarketMaking,
				ClearingMoney,
				Clearing,
				Index,
				IndexLog,
				Volatility,
				VarMargin,
				Info,
				McxTradesSpot,
				McxTradesCurrency,
				McxCommonSpot,
				McxCommonCurrency,
				McxAggrSpot,
				McxAggrCurrency,
				McxInfoSpot,
				McxInfoCurrency
			};
		}
	}
}
