namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Implied volatility by strikes collection.
	/// </summary>
	public class PlazaVolatilityColumns : PlazaColumns
	{
		/// <summary>Unique identifier of instrument in trade system.</summary>
		public readonly PlazaColumn IsinId;

		/// <summary>Unique identifier of trading session in trade system.</summary>
		public readonly PlazaColumn SessionId;

		/// <summary>Volatility.</summary>
		public readonly PlazaColumn Volatility;

		/// <summary>Theoretical price.</summary>
		public readonly PlazaColumn TheorPrice;

		/// <summary>Theoretical price limit.</summary>
		public readonly PlazaColumn TheorPriceLimit;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVolatilityColumns"/>.
		/// </summary>
		internal PlazaVolatilityColumns()
			: base("FORTS_VOL_REPL")
		{
			// The volatility and theoretical prices are decimals with 2 fractional digits.
			// TheorPriceLimit is the only column built with the flag set to false.
			IsinId			= new PlazaColumn(GetTableName(), "ID_ISIN",			typeof(Int32),				true);
			SessionId		= new PlazaColumn(GetTableName(), "ID_SESS",			typeof(Int32),				true);
			Volatility		= new PlazaColumn(GetTableName(), "VOLATILITY",		"d17.2",					true);
			TheorPrice		= new PlazaColumn(GetTableName(), "THEOR_PRICE",		"d17.2",					true);
			TheorPriceLimit	= new PlazaColumn(GetTableName(), "THEORPRICE_LIMIT",	"d17.2",					false);
		}
	}
	
	/// <summary>
	/// Implied volatility smile collection.
	/// </summary>
	public class PlazaVolatilitySmileColumns : PlazaColumns
	{
		/// <summary>Unique identifier of instrument in trade system.</summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// Volatility smile coefficient A.
		/// </summary>
		public readonly PlazaColumn SmileA;

		/// <summary>
		/// Volatility smile coefficient B.
		/// </summary>
		public readonly PlazaColumn SmileB;

		/// <summary>
		/// Volatility smile coefficient C.
		/// </summary>
		public readonly PlazaColumn SmileC;

		/// <summary>
		/// Volatility smile coefficient D.
		/// </summary>
		public readonly PlazaColumn SmileD;

		/// <summary>
		/// Volatility smile coefficient E.
		/// </summary>
		public readonly PlazaColumn SmileE;

		/// <summary>
		/// Volatility smile coefficient S.
		/// </summary>
		public readonly PlazaColumn SmileS;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVolatilitySmileColumns"/>.
		/// </summary>
		internal PlazaVolatilitySmileColumns() : base("FORTS_VOLT_REPL")
		{
			// The smile coefficients use "d12.8", which has 8 fractional digits, to keep precision
			// for the curve parameters.
			IsinId		= new PlazaColumn(GetTableName(), "ID_ISIN",			typeof(Int32),				true);
			SmileA		= new PlazaColumn(GetTableName(), "A",				"d12.8",					true);
			SmileB		= new PlazaColumn(GetTableName(), "B",				"d12.8",					true);
			SmileC		= new PlazaColumn(GetTableName(), "C",				"d12.8",					true);
			SmileD		= new PlazaColumn(GetTableName(), "D",				"d12.8",					true);
			SmileE		= new PlazaColumn(GetTableName(), "E",				"d12.8",					true);
			SmileS		= new PlazaColumn(GetTableName(), "S",				"d12.8",					true);
		}
	}
}
