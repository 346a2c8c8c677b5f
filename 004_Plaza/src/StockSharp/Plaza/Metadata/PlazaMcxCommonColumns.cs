/*
 * Declares the twenty-two required columns of the common table of instrument parameters. They are
 * built in the abstract base and shared unchanged by a spot subclass and a currency subclass. Both
 * subclasses pass the same table name, common, and add nothing, so their columns get identical
 * ids. PlazaTableRegistry keeps them apart only by registering them as different tables on
 * different streams.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Общие параметры инструментов ММВБ ("common").
	/// </summary>
	public abstract class PlazaMcxCommonColumns : PlazaColumns
	{
		public readonly PlazaColumn SecBoard;

		public readonly PlazaColumn SecCode;

		public readonly PlazaColumn Bid;

		public readonly PlazaColumn HighBid;

		public readonly PlazaColumn Offer;

		public readonly PlazaColumn LowOffer;

		public readonly PlazaColumn Last;

		public readonly PlazaColumn Low;

		public readonly PlazaColumn High;

		public readonly PlazaColumn Open;

		public readonly PlazaColumn Change;

		public readonly PlazaColumn WaPrice;

		public readonly PlazaColumn BidDepth;

		public readonly PlazaColumn BidDepthTotal;

		public readonly PlazaColumn OfferDepth;

		public readonly PlazaColumn OfferDepthTotal;

		public readonly PlazaColumn Quantity;

		public readonly PlazaColumn VolToday;

		public readonly PlazaColumn BidsNumber;

		public readonly PlazaColumn OffersNumber;

		public readonly PlazaColumn NumTrades;

		public readonly PlazaColumn Time;

		/// <summary>
		/// Internal, like the subclasses' constructors, so only code in this assembly creates
		/// instances.
		/// </summary>
		internal PlazaMcxCommonColumns(string tableName)
			: base(tableName)
		{
			SecBoard = new PlazaColumn(GetTableName(), "SECBOARD", typeof(string), true);
			SecCode = new PlazaColumn(GetTableName(), "SECCODE", typeof(string), true);
			Bid = new PlazaColumn(GetTableName(), "BID", typeof(decimal), true);
			HighBid = new PlazaColumn(GetTableName(), "HIGHBID", typeof(decimal), true);
			Offer = new PlazaColumn(GetTableName(), "OFFER", typeof(decimal), true);
			LowOffer = new PlazaColumn(GetTableName(), "LOWOFFER", typeof(decimal), true);
			Last = new PlazaColumn(GetTableName(), "LAST", typeof(decimal), true);
			Low = new PlazaColumn(GetTableName(), "LOW", typeof(decimal), true);
			High = new PlazaColumn(GetTableName(), "HIGH", typeof(decimal), true);
			Open = new PlazaColumn(GetTableName(), "OPEN", typeof(decimal), true);
			Change = new PlazaColumn(GetTableName(), "CHANGE", typeof(decimal), true);
			WaPrice = new PlazaColumn(GetTableName(), "WAPRICE", typeof(decimal), true);
			// Depth and volume columns are long, the counts of bids, offers and trades are int,
			// and prices are decimal.
			BidDepth = new PlazaColumn(GetTableName(), "BIDDEPTH", typeof(long), true);
			// Field names do not always match column names: BidDepthTotal is BIDDEPTHT,
			// OfferDepthTotal is OFFERDEPTHT, Quantity is QTY, BidsNumber is NUMBIDS and
			// OffersNumber is NUMOFFERS. Search by the column string when matching server data.
			BidDepthTotal = new PlazaColumn(GetTableName(), "BIDDEPTHT", typeof(long), true);
			OfferDepth = new PlazaColumn(GetTableName(), "OFFERDEPTH", typeof(long), true);
			OfferDepthTotal = new PlazaColumn(GetTableName(), "OFFERDEPTHT", typeof(long), true);
			Quantity = new PlazaColumn(GetTableName(), "QTY", typeof(long), true);
			VolToday = new PlazaColumn(GetTableName(), "VOLTODAY", typeof(long), true);
			BidsNumber = new PlazaColumn(GetTableName(), "NUMBIDS", typeof(int), true);
			OffersNumber = new PlazaColumn(GetTableName(), "NUMOFFERS", typeof(int), true);
			NumTrades = new PlazaColumn(GetTableName(), "NUMTRADES", typeof(int), true);
			Time = new PlazaColumn(GetTableName(), "TIME", typeof(DateTime), true);
		}
	}

	/// <summary>
	/// Общие параметры инструментов фондового рынка ММВБ.
	/// </summary>
	public class PlazaMcxCommonSpotColumns : PlazaMcxCommonColumns
	{
		/// <summary>
		/// Uses the same table name as the currency subclass; only the class type tells the two
		/// apart.
		/// </summary>
		internal PlazaMcxCommonSpotColumns()
			: base("common")
		{
		}
	}

	/// <summary>
	/// Общие параметры инструментов валютного рынка ММВБ.
	/// </summary>
	public class PlazaMcxCommonCurrencyColumns : PlazaMcxCommonColumns
	{
		/// <summary>
		/// Uses the same table name as the spot subclass.
		/// </summary>
		internal PlazaMcxCommonCurrencyColumns()
			: base("common")
		{
		}
	}
}
