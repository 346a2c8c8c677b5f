namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Virtual futures collection params.
	/// </summary>
	public class PlazaVirtualFuturesParamsColumns : PlazaColumns
	{
		/// <summary>
		/// Instrument code.
		/// </summary>
		public readonly PlazaColumn Isin;

		/// <summary>
		/// Code of base virtual futures contract. If it is empty then it is not base virtual futures.
		/// </summary>
		public readonly PlazaColumn IsinBase;

		/// <summary>
		/// Flag on process only index composition with positive volatility contributions.
		/// </summary>
		public readonly PlazaColumn IsNetPositive;

		/// <summary>
		/// Volatility range.
		/// </summary>
		public readonly PlazaColumn VolatRange;

		/// <summary>
		/// (T^2)
		/// </summary>
		public readonly PlazaColumn TSquared;

		/// <summary>
		/// Maximal additional risk.
		/// </summary>
		public readonly PlazaColumn MaxAddRisk;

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
		/// Expiration date.
		/// </summary>
		public readonly PlazaColumn ExpDate;

		/// <summary>
		/// Type of futures: 0 - base, 1 - index.
		/// </summary>
		public readonly PlazaColumn FutType;

		/// <summary>
		/// Type of volatility: 0 - base volatility, 1 - zero volatility.
		/// </summary>
		public readonly PlazaColumn UseNullVolat;

		/// <summary>
		/// Columns of the virtual_futures_params table.
		/// </summary>
		internal PlazaVirtualFuturesParamsColumns() : base("virtual_futures_params")
		{
			Isin				= new PlazaColumn(GetTableName(), "ISIN",								"c25",				true);
			IsinBase			= new PlazaColumn(GetTableName(), "ISIN_BASE",						"c25",				true);
			// These flag and type columns are declared as byte. PlazaRecord has no byte reader, so
			// they go through the generic conversion in Get<T>.
			IsNetPositive		= new PlazaColumn(GetTableName(), "IS_NET_POSITIVE",					typeof(byte),		true);
			VolatRange			= new PlazaColumn(GetTableName(), "VOLAT_RANGE",						typeof(double),		true);
			// The smile and risk parameters here are doubles. The same coefficients in
			// PlazaVolatilitySmileColumns are decimals of type "d12.8".
			TSquared			= new PlazaColumn(GetTableName(), "T2",								typeof(double),		true);
			MaxAddRisk			= new PlazaColumn(GetTableName(), "MAXADDRISK",						typeof(double),		true);
			SmileA				= new PlazaColumn(GetTableName(), "A",								typeof(double),		true);
			SmileB				= new PlazaColumn(GetTableName(), "B",								typeof(double),		true);
			SmileC				= new PlazaColumn(GetTableName(), "C",								typeof(double),		true);
			SmileD				= new PlazaColumn(GetTableName(), "D",								typeof(double),		true);
			SmileE				= new PlazaColumn(GetTableName(), "E",								typeof(double),		true);
			SmileS				= new PlazaColumn(GetTableName(), "S",								typeof(double),		true);
			ExpDate				= new PlazaColumn(GetTableName(), "EXPIRATION_DATE",					typeof(DateTime),	true);
			FutType				= new PlazaColumn(GetTableName(), "FUTTYPE",							typeof(byte),		true);
			UseNullVolat		= new PlazaColumn(GetTableName(), "USE_NULL_VOLAT",					typeof(byte),		true);
		}
	}
}
