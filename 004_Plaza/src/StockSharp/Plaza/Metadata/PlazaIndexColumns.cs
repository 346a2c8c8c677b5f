namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы idx_repl.idx.
	/// </summary>
	public class PlazaIndexColumns : PlazaColumns
	{
		/// <summary>
		/// idx - Краткое наименование индекса.
		/// </summary>
		public readonly PlazaColumn Name;

		/// <summary>
		/// time - Время обновления данных.
		/// </summary>
		public readonly PlazaColumn Moment;

		/// <summary>
		/// val - Значение индекса.
		/// </summary>
		public readonly PlazaColumn Value;

		/// <summary>
		/// prev_val - Значение на закрытие предыдущей торг. сессии
		/// </summary>
		public readonly PlazaColumn PrevCloseValue;

		/// <summary>
		/// open_val - Значение на начало торг. сессии.
		/// </summary>
		public readonly PlazaColumn OpenValue;

		/// <summary>
		/// max_val - Максимальное значение за торг. сессию.
		/// </summary>
		public readonly PlazaColumn MaxValue;

		/// <summary>
		/// min_val - Минимальное значение за торг. сессию.
		/// </summary>
		public readonly PlazaColumn MinValue;

		/// <summary>
		/// usd_rate - Курс доллара
		/// </summary>
		public readonly PlazaColumn UsdRate;

		/// <summary>
		/// cap - Капитализация
		/// </summary>
		public readonly PlazaColumn Cap;

		/// <summary>
		/// vol - Объем за торговую сессию.
		/// </summary>
		public readonly PlazaColumn Volume;

		/// <summary>
		/// The parameterless form builds idx_repl.idx. The same columns are reused for
		/// idx_repl.idx_log through the named constructor below.
		/// </summary>
		internal PlazaIndexColumns()
			: this("idx_repl.idx")
		{
		}

		/// <summary>
		/// The Name field (idx) hides the inherited table name, so the columns are built with
		/// base.Name.
		/// </summary>
		internal PlazaIndexColumns(string name)
			: base(name)
		{
			Name = new PlazaColumn(base.Name, "idx", typeof(string), true);
			Moment = new PlazaColumn(base.Name, "time", typeof(System.DateTime), true);
			Value = new PlazaColumn(base.Name, "val", typeof(decimal), true);
			PrevCloseValue = new PlazaColumn(base.Name, "prev_val", typeof(decimal), true);
			OpenValue = new PlazaColumn(base.Name, "open_val", typeof(decimal), true);
			MaxValue = new PlazaColumn(base.Name, "max_val", typeof(decimal), true);
			MinValue = new PlazaColumn(base.Name, "min_val", typeof(decimal), true);
			// usd_rate, cap and vol pass false as the last argument, unlike the index values above
			// them.
			UsdRate = new PlazaColumn(base.Name, "usd_rate", typeof(decimal), false);
			Cap = new PlazaColumn(base.Name, "cap", typeof(decimal), false);
			Volume = new PlazaColumn(base.Name, "vol", typeof(decimal), false);
		}
	}

	/// <summary>
	/// Колонки таблицы idx_repl.idx_log.
	/// </summary>
	public class PlazaIndexLogColumns : PlazaIndexColumns
	{
		/// <summary>
		/// Differs from PlazaIndexColumns only in the table name passed to the base.
		/// </summary>
		internal PlazaIndexLogColumns()
			: base("idx_repl.idx_log")
		{
		}
	}
}
