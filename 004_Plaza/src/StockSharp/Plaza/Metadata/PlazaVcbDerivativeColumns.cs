namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Columns collection, characterising derivatives commissions and initial and var margin payments, FORTS_VCB_REPL, VCB - the exchange commission, extra exchange margin (the initial margin).
	/// </summary>
	public abstract class PlazaVcbDerivativeColumns : PlazaColumns
	{
		/// <summary>Code of contract in calculations subsystem.</summary>
		public readonly PlazaColumn CodeVcb;

		/// <summary>Name of contract in calculations subsystem.</summary>
		public readonly PlazaColumn Name;

		/// <summary>Fee type: 
		/// 0 - charge (remuneration), 
		/// 1 - reward (refund) 
		/// 2 - charge and reward.</summary>
		/// <remarks>
		/// It is valid for all parameters.
		/// </remarks>
		public readonly PlazaColumn ExecType;

		/// <summary>Currency.</summary>
		public readonly PlazaColumn Curr;

		/// <summary>Initial margin.</summary>
		public readonly PlazaColumn ExchPay;

		/// <summary>Reduction of an exchange initial margin for a spread.</summary>
		public readonly PlazaColumn ExchPayScalped;

		/// <summary>Reserve margin.</summary>
		public readonly PlazaColumn ClearPay;

		/// <summary>Reduction of clear initial margin for a spread.</summary>
		public readonly PlazaColumn ClearPayScalped;

		/// <summary>Exchange commission for sellers.</summary>
		public readonly PlazaColumn SellFee;

		/// <summary>Exchange commission for buyers.</summary>
		public readonly PlazaColumn BuyFee;

		/// <summary>Calculating scheme:
		/// 0 - Fees calculated per one contract; 
		/// 1 - Fees calculated as absolute amount.</summary>
		public readonly PlazaColumn TradeScheme;

		/// <summary>Client code.</summary>
		public readonly PlazaColumn ClientCode;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVcbDerivativeColumns"/>.
		/// </summary>
		/// <param name="tableName">Table name.</param>
		internal PlazaVcbDerivativeColumns(string tableName)
			: base(tableName)
		{
			// Base columns of both commission tables. Subclasses append their own columns after
			// ClientCode.
			CodeVcb				= new PlazaColumn(GetTableName(), "CODE_VCB",				"c25",					true);
			Name				= new PlazaColumn(GetTableName(), "NAME",					"c50",					true);
			// ExecType and TradeScheme are small codes in "u1" format. Their meanings are listed
			// on the fields: 0/1/2 for ExecType and 0/1 for TradeScheme.
			ExecType			= new PlazaColumn(GetTableName(), "EXEC_TYPE",			"u1",					true);
			Curr				= new PlazaColumn(GetTableName(), "CURR",					"c3",					true);
			ExchPay				= new PlazaColumn(GetTableName(), "EXCH_PAY",				"d17.2",				true);
			// The "scalped" columns are flags stored as Boolean, not amounts, even though they sit
			// next to the pay amounts.
			ExchPayScalped		= new PlazaColumn(GetTableName(), "EXCH_PAY_SCALPED",		typeof(Boolean),		true);
			ClearPay			= new PlazaColumn(GetTableName(), "CLEAR_PAY",			"d17.2",				true);
			ClearPayScalped		= new PlazaColumn(GetTableName(), "CLEAR_PAY_SCALPED",	typeof(Boolean),		true);
			// Fees use "d11.5", which has 5 fractional digits, while the margin amounts use
			// "d17.2".
			SellFee				= new PlazaColumn(GetTableName(), "SELL_FEE",				"d11.5",				true);
			BuyFee				= new PlazaColumn(GetTableName(), "BUY_FEE",				"d11.5",				true);
			TradeScheme			= new PlazaColumn(GetTableName(), "TRADE_SCHEME",			"u1",					true);
			ClientCode			= new PlazaColumn(GetTableName(), "CLIENTCODE",			"c25",					true);
		}
	}

	/// <summary>
	/// Columns collection FORTS_FUTCOMM_REPL.
	/// </summary>
	public class PlazaVcbFutureColumns : PlazaVcbDerivativeColumns
	{
		/// <summary>Section. 0 - repo markets, 1 - exchange market.</summary>
		public readonly PlazaColumn Section;

		/// <summary>Exchange EPS.</summary>
		public readonly PlazaColumn ExchPaySpot;

		/// <summary>EPS calculated for repo.</summary>
		public readonly PlazaColumn ExchPaySpotRepo;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVcbFutureColumns"/>.
		/// </summary>
		internal PlazaVcbFutureColumns()
			: base("FORTS_FUTCOMM_REPL")
		{
			// These futures-only columns come after every shared column. Section uses the same
			// "u1" format as the code columns.
			Section				= new PlazaColumn(GetTableName(), "SECTION",				"u1",					true);
			ExchPaySpot			= new PlazaColumn(GetTableName(), "EXCH_PAY_SPOT",		"d17.2",				true);
			ExchPaySpotRepo		= new PlazaColumn(GetTableName(), "EXCH_PAY_SPOT_REPO",	"d17.2",				true);
		}
	}

	/// <summary>
	/// Columns collection FORTS_OPTCOMM_REPL.
	/// </summary>
	public class PlazaVcbOptionColumns : PlazaVcbDerivativeColumns
	{
		/// <summary>Coefficient of out of money options.</summary>
		public readonly PlazaColumn CoeffOut;

		/// <summary>Flag of uses of additional parameters for calculation of initial margin for spread strategies.</summary>
		public readonly PlazaColumn IsSpec;

		/// <summary>Value of absolute spread for calculation of exchange initial margin for certain futures contacts.</summary>
		public readonly PlazaColumn SpecSpread;

		/// <summary>Minimal volatility.</summary>
		public readonly PlazaColumn MinVol;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVcbOptionColumns"/>.
		/// </summary>
		internal PlazaVcbOptionColumns()
			: base("FORTS_OPTCOMM_REPL")
		{
			// CoeffOut uses the same "d11.5" precision as the fees. MinVol is a plain Int32, not a
			// decimal.
			CoeffOut		= new PlazaColumn(GetTableName(), "COEFF_OUT",			"d11.5",				true);
			IsSpec			= new PlazaColumn(GetTableName(), "IS_SPEC",				typeof(Boolean),		true);
			SpecSpread		= new PlazaColumn(GetTableName(), "SPEC_SPREAD",			"d17.2",				true);
			MinVol			= new PlazaColumn(GetTableName(), "MINVOL",				typeof(Int32),			true);
		}
	}
}
