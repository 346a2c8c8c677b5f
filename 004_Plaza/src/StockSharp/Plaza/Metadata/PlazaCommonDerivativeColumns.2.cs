/*
 * Declares the 25 columns shared by the futures and options common-info tables. They are created
 * after the base PlazaColumns constructor has stored the table name, so each column carries the
 * name of the concrete table passed up by PlazaCommonFutureColumns or PlazaCommonOptionColumns.
 * Together with ReplId, ReplRev and ReplAct this gives 28 columns before a subclass adds its own.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Информация по деривативу. Общая для фьючей и опционов.
	/// </summary>
	public abstract class PlazaCommonDerivativeColumns : PlazaColumns
	{
		public readonly PlazaColumn IsinId;

		public readonly PlazaColumn SessionId;
		
		public readonly PlazaColumn BestSell;

		public readonly PlazaColumn AmountToSell;
		
		public readonly PlazaColumn BestBuy;

		public readonly PlazaColumn AmountToBuy;
		
		public readonly PlazaColumn Price;

		public readonly PlazaColumn Trend;

		public readonly PlazaColumn Amount;

		public readonly PlazaColumn DealTime;
		
		public readonly PlazaColumn MinPrice;

		public readonly PlazaColumn MaxPrice;
		
		public readonly PlazaColumn AvgPrice;

		public readonly PlazaColumn PreviousPrice;

		public readonly PlazaColumn DealCount;
		
		public readonly PlazaColumn ContractCount;

		public readonly PlazaColumn Capital;

		public readonly PlazaColumn Position;
		
		public readonly PlazaColumn ModificationTime;

		public readonly PlazaColumn OrdersSellQuantity;

		public readonly PlazaColumn OrdersSellAmount;
		
		public readonly PlazaColumn OrdersBuyQuantity;

		public readonly PlazaColumn OrdersBuyAmount;

		/// <summary>
		/// Объемно взвешенная цена открытия
		/// </summary>
		public readonly PlazaColumn OpeningPrice;

		/// <summary>
		/// Объемно взвешенная цена закрытия последней сделки
		/// </summary>
		public readonly PlazaColumn ClosingPrice;

		/// <summary>
		/// The base constructor runs first and stores tableName, so GetTableName() already returns
		/// it here; a null tableName throws there before any column is made.
		/// </summary>
		internal PlazaCommonDerivativeColumns(string tableName)
			: base(tableName)
		{
			// IsinId, SessionId and Position pass true as the last argument, and every other
			// column here passes false.
			IsinId = new PlazaColumn(this.GetTableName(), "isin_id", typeof(int), true);
			SessionId = new PlazaColumn(this.GetTableName(), "sess_id", typeof(int), true);
			// The price-like columns share one ResourceStrings.DecodeString key for their type,
			// while Capital uses a different key.
			BestSell = new PlazaColumn(this.GetTableName(), "best_sell", ResourceStrings.DecodeString(1600613510), false);
			AmountToSell = new PlazaColumn(this.GetTableName(), "sell_deals_amount", typeof(int), false);
			BestBuy = new PlazaColumn(this.GetTableName(), "best_buy", ResourceStrings.DecodeString(1600613510), false);
			AmountToBuy = new PlazaColumn(this.GetTableName(), "buy_deals_amount", typeof(int), false);
			// The field is Price but the column name is last, so lookups by name must use the
			// string.
			Price = new PlazaColumn(this.GetTableName(), "last", ResourceStrings.DecodeString(1600613510), false);
			Trend = new PlazaColumn(this.GetTableName(), "trend", ResourceStrings.DecodeString(1600613510), false);
			Amount = new PlazaColumn(this.GetTableName(), "amount", typeof(int), false);
			DealTime = new PlazaColumn(this.GetTableName(), "time", typeof(DateTime), false);
			// MinPrice, MaxPrice, AvgPrice, the four order counters, OpeningPrice and ClosingPrice
			// take their column names from PlazaTypes constants instead of literals.
			MinPrice = new PlazaColumn(this.GetTableName(), PlazaTypes.MinPrice, ResourceStrings.DecodeString(1600613510), false);
			MaxPrice = new PlazaColumn(this.GetTableName(), PlazaTypes.MaxPrice, ResourceStrings.DecodeString(1600613510), false);
			AvgPrice = new PlazaColumn(this.GetTableName(), PlazaTypes.AvgPrice, ResourceStrings.DecodeString(1600613510), false);
			PreviousPrice = new PlazaColumn(this.GetTableName(), "prev", ResourceStrings.DecodeString(1600613510), false);
			DealCount = new PlazaColumn(this.GetTableName(), "numtrades", typeof(int), false);
			ContractCount = new PlazaColumn(this.GetTableName(), "numcontracts", typeof(int), false);
			Capital = new PlazaColumn(this.GetTableName(), "value", ResourceStrings.DecodeString(1600613317), false);
			// Maps to sess_pos, the same column name that PlazaDeliveryReportFutureColumns uses
			// for its own Position.
			Position = new PlazaColumn(this.GetTableName(), "sess_pos", typeof(int), true);
			ModificationTime = new PlazaColumn(this.GetTableName(), "chgtime", typeof(DateTime), false);
			OrdersSellQuantity = new PlazaColumn(this.GetTableName(), PlazaTypes.OrdersSellQuantity, typeof(int), false);
			OrdersSellAmount = new PlazaColumn(this.GetTableName(), PlazaTypes.OrdersSellAmount, typeof(int), false);
			OrdersBuyQuantity = new PlazaColumn(this.GetTableName(), PlazaTypes.OrdersBuyQuantity, typeof(int), false);
			OrdersBuyAmount = new PlazaColumn(this.GetTableName(), PlazaTypes.OrdersBuyAmount, typeof(int), false);
			OpeningPrice = new PlazaColumn(this.GetTableName(), PlazaTypes.OpeningPrice, ResourceStrings.DecodeString(1600613510), false);
			ClosingPrice = new PlazaColumn(this.GetTableName(), PlazaTypes.ClosingPrice, ResourceStrings.DecodeString(1600613510), false);
		}
	}
}
