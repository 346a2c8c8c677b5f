namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Columns collection FORTS_XTRADE_REPL tables info describing trade of derivative securities.
	/// </summary>
	/// <remarks>
	/// In original stream order of columns might be a little be
	/// different from documentation. These classes collect
	/// columns in a correct order.
	/// </remarks>
	public abstract class PlazaTradeDerivativeColumns : PlazaColumns
	{
		/// <summary>A unique identifier of the trade in the system.</summary>
		public readonly PlazaColumn DealId;

		/// <summary>Identifier of the trading debate in the trading system.</summary>
		public readonly PlazaColumn SessionId;

		/// <summary>Internal code of a financial instrument in the trading system</summary>
		public readonly PlazaColumn IsinId;

		/// <summary>Trade price. A value in percent. Correspond to physical value of the parameter "Limit Price".</summary>
		public readonly PlazaColumn Price;

		/// <summary>Trade volume (in financial instruments)</summary>
		public readonly PlazaColumn Amount;

		/// <summary>Date and time of the trade registration in the system or time of the next trade (Line 1) registration.</summary>
		public readonly PlazaColumn Moment;

		/// <summary>Authorization code or an abbreviation of a user in the system from which the order was transferred upon which the trade was made</summary>
		public readonly PlazaColumn SellCode;

		/// <summary>Authorization code or an abbreviation of a user in the system from which the order was transferred upon on which the trade was made</summary>
		public readonly PlazaColumn BuyCode;

		/// <summary>Order ID assigned by the system and causative of the trade</summary>
		public readonly PlazaColumn SellOrderId;

		/// <summary>A user-assigned code of an order that caused the trade. A uniqueness of ExternalId is provided into the
		/// session and by a system client but not by a user. Corresponds parameter "Order_ID" in the user interface</summary>
		public readonly PlazaColumn SellExternalId;

		/// <summary>A comment having generated upon the trade annotated notes</summary>
		public readonly PlazaColumn SellComment;

		/// <summary>A trustworthy trade (a letter of attorney for a trader is active)</summary>
		public readonly PlazaColumn SellTrust;

		/// <summary>A code of trading method upon which the trade took place (normal mode, block trade, REPO). An order for conclusion of REPO contracts</summary>
		public readonly PlazaColumn SellStatus;

		/// <summary>Order ID assigned by the system and causative of the trade</summary>
		public readonly PlazaColumn BuyOrderId;

		/// <summary>A user-assigned code of an order that caused the trade. A uniqueness of ExternalId is provided into the
		/// session and by a system client but not by a user. Corresponds parameter "Order_ID" in the user interface</summary>
		public readonly PlazaColumn BuyExternalId;

		/// <summary>A comment having generated upon the trade annotated notes</summary>
		public readonly PlazaColumn BuyComment;

		/// <summary>A trustworthy trade (a letter of attorney for a trader is active)</summary>
		public readonly PlazaColumn BuyTrust;

		/// <summary>A code of trading method upon which the trade took place (normal mode, block trade, REPO). An order for conclusion of REPO contracts</summary>
		public readonly PlazaColumn BuyStatus;

		/// <summary>A position in instrument of the user who buys to the moment of a deal.</summary>
		public readonly PlazaColumn Position;

		/// <summary>A flag of a block trade having executed directly by traders and registered in the trading system (1) or having executed with the trading system (0,X).</summary>
		public readonly PlazaColumn NoSystem;

		/// <summary>Hedge trade flag for buyer.</summary>
		public readonly PlazaColumn HedgeBuy;

		/// <summary>Hedge trade flag for seller.</summary>
		public readonly PlazaColumn HedgeSell;

		/// <summary>Seller login.</summary>
		public readonly PlazaColumn LoginSell;

		/// <summary>Buyer login.</summary>
		public readonly PlazaColumn LoginBuy;

		/// <summary>RTS code for seller.</summary>
		public readonly PlazaColumn SellRtsCode;

		/// <summary>RTS code for buyer.</summary>
		public readonly PlazaColumn BuyRtsCode;

		/// <summary>Commission.</summary>
		public readonly PlazaColumn SellFee;

		/// <summary>Trade commission.</summary>
		public readonly PlazaColumn BuyFee;

		/// <summary>Identifier of multi-lateral trade.</summary>
		public readonly PlazaColumn IdDealMultiLeg;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaTradeDerivativeColumns"/>.
		/// </summary>
		/// <param name="tableName">Table name.</param>
		internal PlazaTradeDerivativeColumns(string tableName) : base(tableName)
		{
			// Each column gets the table name, the field name in the stream, a type and a flag.
			// The type is either a .NET Type or a Plaza type string that PlazaType converts
			// implicitly. For example, "d17.2" parses into a PlazaDecimalType with 17 total and 2
			// fractional digits, and "c25" into a PlazaStringType of length 25. The class remarks
			// say these classes collect columns in the stream's order, so keep the assignment
			// order when adding or moving columns.
			DealId			= new PlazaColumn(GetTableName(), "id_deal",				typeof(long),									true);
			SessionId		= new PlazaColumn(GetTableName(), "ID_SESS",				typeof(int),									true);
			IsinId			= new PlazaColumn(GetTableName(), "ID_ISIN",				typeof(int),									true);
			// The price is kept as a fixed decimal, "d17.2", rather than a .NET float type, so it
			// is read through PlazaRecord.GetDecimal without a floating-point conversion.
			Price			= new PlazaColumn(GetTableName(), "price",				"d17.2",										true);
			Amount			= new PlazaColumn(GetTableName(), "amount",				typeof(int),									true);
			Moment			= new PlazaColumn(GetTableName(), "moment",				typeof(DateTime),								true);
			// Trader codes are fixed-length strings of 25 characters, "c25". The comment and login
			// fields below use typeof(string), which has no declared length.
			SellCode		= new PlazaColumn(GetTableName(), "SELLCODE",				"c25",											false);
			BuyCode			= new PlazaColumn(GetTableName(), "BUYCODE",				"c25",											false);
			SellOrderId		= new PlazaColumn(GetTableName(), "SELLORDERID",			typeof(long),									true);
			// The external order codes are declared as Int32, so they are read with GetInt, not
			// GetLong like the system order IDs.
			SellExternalId	= new PlazaColumn(GetTableName(), "SELLORDERCODE",		typeof(int),									true);
			SellComment		= new PlazaColumn(GetTableName(), "SELLCOMMENT",			typeof(string),									false);
			SellTrust		= new PlazaColumn(GetTableName(), "SELLTRUST",			typeof(bool),									false);
			SellStatus		= new PlazaColumn(GetTableName(), "SELLSTATUS",			typeof(int),									false);
			BuyOrderId		= new PlazaColumn(GetTableName(), "BUYORDERID",			typeof(long),									true);
			BuyExternalId	= new PlazaColumn(GetTableName(), "BUYORDERCODE",			typeof(int),									true);
			BuyComment		= new PlazaColumn(GetTableName(), "BUYCOMMENT",			typeof(string),									false);
			BuyTrust		= new PlazaColumn(GetTableName(), "BUYTRUST",				typeof(bool),									false);
			BuyStatus		= new PlazaColumn(GetTableName(), "BUYSTATUS",			typeof(int),									false);
			Position		= new PlazaColumn(GetTableName(), "POS",					typeof(int),									true);
			NoSystem		= new PlazaColumn(GetTableName(), "NOSYSTEM",				typeof(bool),									true);
			// HedgeSell is assigned before HedgeBuy here, the reverse of the field declarations,
			// because assignment order follows the column order in the stream, not the field
			// order.
			HedgeSell	    = new PlazaColumn(GetTableName(), "HEDGESELL",			typeof(bool),									false);
			HedgeBuy 	    = new PlazaColumn(GetTableName(), "HEDGEBUY",				typeof(bool),									false);
			SellFee 		= new PlazaColumn(GetTableName(), "BROKERCOMSELL",		typeof(decimal),								false);
			BuyFee 		    = new PlazaColumn(GetTableName(), "BROKERCOMBUY",			typeof(decimal),								false);
			LoginSell 	    = new PlazaColumn(GetTableName(), "LOGINSELL",			typeof(string),									false);
			LoginBuy 	    = new PlazaColumn(GetTableName(), "LOGINBUY",				typeof(string),									false);
			SellRtsCode 	= new PlazaColumn(GetTableName(), "SELLRTS_CODE",			"c25",											false);
			BuyRtsCode 		= new PlazaColumn(GetTableName(), "BUYRTS_CODE",			"c25",											false);
			// The multileg deal ID is the last column shared by the futures and option trade
			// tables. Subclasses append their own columns after it.
			IdDealMultiLeg  = new PlazaColumn(GetTableName(), "ID_DEAL_MULTILEG",		typeof(long),									false);
		}
	}

	/// <summary>
	/// Columns collection FORTS_XTRADE_REPL table which describing trade of futures.
	/// </summary>
	public class PlazaTradeFutureColumns : PlazaAnonymousDealColumns
	{
		/// <summary>Unique identifier for REPO agreements. If it is not zero then this trade contains information about REPO part of this agreement.</summary>
		public readonly PlazaColumn RepoId;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaTradeFutureColumns"/>.
		/// </summary>
		internal PlazaTradeFutureColumns() : base("FORTS_FUTTRADE_REPL")
		{
			// The REPO ID exists only in the futures trade table. It is assigned after the base
			// constructor, so it follows every shared column.
			RepoId = new PlazaColumn(GetTableName(),	"ID_REPO",			typeof(long),							false);
		}

	}

	/// <summary>
	/// Columns collection FORTS_OPTTRADE_REPL table which describing trade of options.
	/// </summary>
	public class PlazaTradeOptionColumns : PlazaAnonymousDealColumns
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaTradeOptionColumns"/>.
		/// </summary>
		internal PlazaTradeOptionColumns() : base("FORTS_OPTTRADE_REPL")
		{
		}
	}
}
