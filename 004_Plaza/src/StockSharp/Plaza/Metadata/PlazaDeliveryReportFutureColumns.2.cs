/*
 * Describes the columns of the PlazaTable.DeliveryReportFuture table. The internal constructor
 * hands that table to the PlazaColumns base and then creates one readonly PlazaColumn per field.
 * Each column is built from GetTableName(), a column name and either a .NET type or a Plaza type
 * descriptor. Because the constructor is internal, only code in the same assembly can create the
 * set. The fields are readonly, so the set cannot change once construction ends.
 */
namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки для отчетов о поставках по инструментам СЕМ.
	/// </summary>
	public class PlazaDeliveryReportFutureColumns : PlazaColumns
	{
		public readonly PlazaColumn Date;

		public readonly PlazaColumn ClientCode;

		/// <summary>
		/// Type is bound to the "code_vcb" column, and its type comes from PlazaStringTypes.CodeVcb
		/// rather than a plain string.
		/// </summary>
		public readonly PlazaColumn Type;

		public readonly PlazaColumn IsinId;

		public readonly PlazaColumn Position;

		/// <summary>
		/// PositionExcl reads "total_net_otc" and PositionUnexec reads "total_net_exp", so neither
		/// field name matches its column name.
		/// </summary>
		public readonly PlazaColumn PositionExcl;

		public readonly PlazaColumn PositionUnexec;

		/// <summary>
		/// Unexec maps to the "netting" column and is the only bool column in this table.
		/// </summary>
		public readonly PlazaColumn Unexec;

		public readonly PlazaColumn SettlPair;

		public readonly PlazaColumn AssetCode;

		public readonly PlazaColumn IssueCode;

		public readonly PlazaColumn ObligRur;

		public readonly PlazaColumn ObligQty;

		public readonly PlazaColumn FulfilRur;

		public readonly PlazaColumn FulfilQty;

		public readonly PlazaColumn Step;

		public readonly PlazaColumn SessionId;

		public readonly PlazaColumn IdGen;

		internal PlazaDeliveryReportFutureColumns()
			: base(PlazaTable.DeliveryReportFuture)
		{
			// The base constructor has already received PlazaTable.DeliveryReportFuture, and
			// GetTableName() is called again for every column.
			Date = new PlazaColumn(GetTableName(), "date", typeof(System.DateTime), true);
			ClientCode = new PlazaColumn(GetTableName(), "client_code", typeof(string), true);
			Type = new PlazaColumn(GetTableName(), "code_vcb", PlazaStringTypes.CodeVcb, true);
			IsinId = new PlazaColumn(GetTableName(), "isin_id", typeof(int), true);
			Position = new PlazaColumn(GetTableName(), "sess_pos", typeof(int), true);
			PositionExcl = new PlazaColumn(GetTableName(), "total_net_otc", typeof(int), true);
			PositionUnexec = new PlazaColumn(GetTableName(), "total_net_exp", typeof(int), true);
			Unexec = new PlazaColumn(GetTableName(), "netting", typeof(bool), true);
			SettlPair = new PlazaColumn(GetTableName(), "settl_pair", PlazaStringTypes.SettlPair, true);
			AssetCode = new PlazaColumn(GetTableName(), "clr_asset", PlazaStringTypes.SecCode, true);
			IssueCode = new PlazaColumn(GetTableName(), "base_contract_code", PlazaStringTypes.SecCode, true);
			// The two rouble amounts use PlazaDecimalTypes.Decimal28_10, while the matching
			// quantity columns use long.
			ObligRur = new PlazaColumn(GetTableName(), "obligation_rur_amount", PlazaDecimalTypes.Decimal28_10, true);
			ObligQty = new PlazaColumn(GetTableName(), "obligation_amount", typeof(long), true);
			FulfilRur = new PlazaColumn(GetTableName(), "fulfillment_rur_amount", PlazaDecimalTypes.Decimal28_10, true);
			FulfilQty = new PlazaColumn(GetTableName(), "fulfillment_amount", typeof(long), true);
			Step = new PlazaColumn(GetTableName(), "step_num", typeof(int), true);
			SessionId = new PlazaColumn(GetTableName(), "sess_id", typeof(int), true);
			IdGen = new PlazaColumn(GetTableName(), "id_gen", typeof(int), true);
		}
	}
}
