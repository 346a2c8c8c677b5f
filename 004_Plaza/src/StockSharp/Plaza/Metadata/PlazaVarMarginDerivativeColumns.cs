namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Columns collection FORTS_VM_REPL which contains variation margin information of derivatives.
	/// </summary>
	/// <remarks>
	/// The columns are represened in form of items collection, basically change at fixing auction. 
	/// </remarks>
	public abstract class PlazaVarMarginDerivativeColumns : PlazaColumns
	{
		/// <summary>Unique identifier of instrument in trade system.</summary>
		public readonly PlazaColumn IsinId;

		/// <summary>Unique identifier of trading session in trade system.</summary>
		public readonly PlazaColumn SessionId;
		
		/// <summary>Client code.</summary>
		public readonly PlazaColumn ClientCode;

		/// <summary>Variation margin.</summary>
		public readonly PlazaColumn VarMargin;

		/// <summary>Real variation margin.</summary>
		public readonly PlazaColumn VarMarginReal;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVarMarginDerivativeColumns"/>.
		/// </summary>
		/// <param name="tableName">Table name.</param>
		internal PlazaVarMarginDerivativeColumns(string tableName)
			: base(tableName)
		{
			// Base columns shared by the futures and option margin tables. The subclasses only
			// change the table name.
			IsinId				= new PlazaColumn(GetTableName(), "ID_ISIN",			typeof(Int32),				true);
			// Unlike the instrument ID, the session ID is built with the flag set to false.
			SessionId			= new PlazaColumn(GetTableName(), "ID_SESS",			typeof(Int32),				false);
			ClientCode			= new PlazaColumn(GetTableName(), "CLIENTCODE",		"c25",						true);
			VarMargin			= new PlazaColumn(GetTableName(), "VAR_MARGIN",		"d17.2",					false);
			// Both margin values use "d17.2", so they are read as decimals with 2 fractional
			// digits.
			VarMarginReal		= new PlazaColumn(GetTableName(), "VM_INTCL",			"d17.2",					true);
		}
	}

	/// <summary>
	/// Columns collection FORTS_FUT_VM_REPL.
	/// </summary>
	public class PlazaVarMarginFutureColumns : PlazaVarMarginDerivativeColumns
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVarMarginFutureColumns"/>.
		/// </summary>
		internal PlazaVarMarginFutureColumns()
			: base("FORTS_FUT_VM_REPL")
		{
		}
	}

	/// <summary>
	/// Columns collection FORTS_OPT_VM_REPL.
	/// </summary>
	public class PlazaVarMarginOptionColumns : PlazaVarMarginDerivativeColumns
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlazaVarMarginOptionColumns"/>.
		/// </summary>
		internal PlazaVarMarginOptionColumns()
			: base("FORTS_OPT_VM_REPL")
		{
		}
	}
}
