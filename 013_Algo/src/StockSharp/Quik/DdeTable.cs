namespace StockSharp.Quik
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A column of a table the terminal exports.
	/// </summary>
	public class DdeTableColumn
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DdeTableColumn"/>.
		/// </summary>
		public DdeTableColumn(string name, Type dataType)
		{
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			if (dataType == null)
				throw new ArgumentNullException(nameof(dataType));

			Name = name;
			DataType = dataType;
		}

		/// <summary>
		/// The column's name in the terminal.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// The type of the column's values.
		/// </summary>
		public Type DataType { get; }

		/// <inheritdoc />
		public override string ToString() => Name;
	}

	/// <summary>
	/// A table the terminal exports, with the columns asked for.
	/// </summary>
	public class DdeTable
	{
		/// <summary>
		/// The columns asked for.
		/// </summary>
		public IList<DdeTableColumn> Columns { get; } = new List<DdeTableColumn>();
	}

	/// <summary>
	/// The option columns of the securities table.
	/// </summary>
	public static class DdeSecurityColumns
	{
		/// <summary>
		/// The strike.
		/// </summary>
		public static readonly DdeTableColumn Strike = new DdeTableColumn("Strike", typeof(decimal));

		/// <summary>
		/// The volatility.
		/// </summary>
		public static readonly DdeTableColumn Volatility = new DdeTableColumn("Volatility", typeof(decimal));

		/// <summary>
		/// The underlying security.
		/// </summary>
		public static readonly DdeTableColumn UnderlyingSecurity = new DdeTableColumn("UnderlyingSecurity", typeof(string));

		/// <summary>
		/// The theoretical price.
		/// </summary>
		public static readonly DdeTableColumn TheorPrice = new DdeTableColumn("TheorPrice", typeof(decimal));

		/// <summary>
		/// The option type.
		/// </summary>
		public static readonly DdeTableColumn OptionType = new DdeTableColumn("OptionType", typeof(string));

		/// <summary>
		/// The expiry date.
		/// </summary>
		public static readonly DdeTableColumn ExpiryDate = new DdeTableColumn("ExpiryDate", typeof(DateTime));
	}
}
