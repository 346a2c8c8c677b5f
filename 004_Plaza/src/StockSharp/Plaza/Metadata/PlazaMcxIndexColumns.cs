/*
 * Declares the twelve required columns of an index table and takes the table name from the caller.
 * PlazaTableRegistry builds two separate instances, both named indexes: one on the spot
 * information stream and one on the currency information stream.
 */
namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Индексы ММВБ ("indexes").
	/// </summary>
	public class PlazaMcxIndexColumns : PlazaColumns
	{
		public readonly PlazaColumn IndexCode;

		public readonly PlazaColumn IndexBoard;

		public readonly PlazaColumn Name;

		public readonly PlazaColumn ShortName;

		public readonly PlazaColumn Decimals;

		public readonly PlazaColumn Time;

		public readonly PlazaColumn OpenValue;

		public readonly PlazaColumn LastValue;

		public readonly PlazaColumn CurrentValue;

		public readonly PlazaColumn Min;

		public readonly PlazaColumn Max;

		public readonly PlazaColumn ValToday;

		internal PlazaMcxIndexColumns(string tableName)
			: base(tableName)
		{
			// base.Name is written out because this class's own Name field hides the inherited
			// member. Plain Name here would mean that column field, which is still unset at this
			// point.
			IndexCode = new PlazaColumn(base.Name, "INDEXCODE", typeof(string), true);
			IndexBoard = new PlazaColumn(base.Name, "INDEXBOARD", typeof(string), true);
			Name = new PlazaColumn(base.Name, "NAME", typeof(string), true);
			ShortName = new PlazaColumn(base.Name, "SHORTNAME", typeof(string), true);
			Decimals = new PlazaColumn(base.Name, "DECIMALS", typeof(byte), true);
			Time = new PlazaColumn(base.Name, "TIME", typeof(DateTime), true);
			OpenValue = new PlazaColumn(base.Name, "OPENVALUE", typeof(decimal), true);
			LastValue = new PlazaColumn(base.Name, "LASTVALUE", typeof(decimal), true);
			CurrentValue = new PlazaColumn(base.Name, "CURRENTVALUE", typeof(decimal), true);
			// The fields Min and Max map to the MINVALUE and MAXVALUE columns.
			Min = new PlazaColumn(base.Name, "MINVALUE", typeof(decimal), true);
			Max = new PlazaColumn(base.Name, "MAXVALUE", typeof(decimal), true);
			ValToday = new PlazaColumn(base.Name, "VALTODAY", typeof(long), true);
		}
	}
}
