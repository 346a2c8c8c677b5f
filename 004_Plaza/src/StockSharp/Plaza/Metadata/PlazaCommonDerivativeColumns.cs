namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы common_repl.deriv.
	/// </summary>
	public abstract class PlazaCommonDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// isin_id - Внутр. код ФИ.
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// sess_id - Внутр. код текущей сессии ФИ.
		/// </summary>
		public readonly PlazaColumn SessionId;

		/// <summary>
		/// best_sell - Лучшая цена заявок на продажу.
		/// </summary>
		public readonly PlazaColumn BestSell;

		/// <summary>
		/// amount_to_sell - Количество в лучшей заявке на продажу.
		/// </summary>
		public readonly PlazaColumn AmountToSell;

		/// <summary>
		/// best_buy - Лучшая цена заявок на покупку.
		/// </summary>
		public readonly PlazaColumn BestBuy;

		/// <summary>
		/// amount_to_buy - Количество в лучшей заявке на покупку.
		/// </summary>
		public readonly PlazaColumn AmountToBuy;

		/// <summary>
		/// price - Цена последней сделки.
		/// </summary>
		public readonly PlazaColumn Price;

		/// <summary>
		/// trend - Вектор последнего изменения цены: «+», «-», «0»,«+1»,«-1».
		/// </summary>
		public readonly PlazaColumn Trend;

		/// <summary>
		/// amount - Объем последней сделки.
		/// </summary>
		public readonly PlazaColumn Amount;

		/// <summary>
		/// deal_time - Время последней сделки.
		/// </summary>
		public readonly PlazaColumn DealTime;

		/// <summary>
		/// min_price - Мин. цена за сессию.
		/// </summary>
		public readonly PlazaColumn MinPrice;

		/// <summary>
		/// max_price - Макс. цена за сессию.
		/// </summary>
		public readonly PlazaColumn MaxPrice;

		/// <summary>
		/// avg_price - Средняя сессионная цена (VWAP)
		/// </summary>
		public readonly PlazaColumn AvgPrice;

		/// <summary>
		/// previous_price - Цена закрытия сессии.
		/// </summary>
		public readonly PlazaColumn PreviousPrice;

		/// <summary>
		/// deal_count - Кол-во сделок за сессию.
		/// </summary>
		public readonly PlazaColumn DealCount;

		/// <summary>
		/// contract_count - Кол-во контрактов в открытых позициях.
		/// </summary>
		public readonly PlazaColumn ContractCount;

		/// <summary>
		/// capital - Стоимость всех незакрытых позиций, в руб.
		/// </summary>
		public readonly PlazaColumn Capital;

		/// <summary>
		/// position - Общее кол-во открытых позиций.
		/// </summary>
		public readonly PlazaColumn Position;

		/// <summary>
		/// modt_time - Время модификации записи.
		/// </summary>
		public readonly PlazaColumn ModificationTime;

		/// <summary>
		/// orders_sell - Кол-во активных заявок на продажу.
		/// </summary>
		public readonly PlazaColumn OrdersSellQuantity;

		/// <summary>
		/// orders_sell_amount - Кол-во контрактов в активных заявках на продажу.
		/// </summary>
		public readonly PlazaColumn OrdersSellAmount;

		/// <summary>
		/// orders_buy - Кол-во активных заявок на покупку.
		/// </summary>
		public readonly PlazaColumn OrdersBuyQuantity;

		/// <summary>
		/// orders_buy_amount - Кол-во контрактов в активных заявках на покупку.
		/// </summary>
		public readonly PlazaColumn OrdersBuyAmount;

		/// <summary>
		/// openval - Теоретическая цена открытия.
		/// </summary>
		public readonly PlazaColumn OpeningPrice;

		/// <summary>
		/// closeval - Теоретическая цена закрытия.
		/// </summary>
		public readonly PlazaColumn ClosingPrice;

		/// <summary>
		/// Shared by the future and option tables. The subclasses pass only the table name and add
		/// their own columns. Every column is built with Name, the table name set by the base
		/// constructor. C# runs that base call before this body, so Name is already set here.
		/// </summary>
		internal PlazaCommonDerivativeColumns(string name)
			: base(name)
		{
			// In this table the last argument is true only for isin_id, sess_id, position and
			// modt_time. All other price, volume and count columns pass false.
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			BestSell = new PlazaColumn(Name, "best_sell", typeof(decimal), false);
			AmountToSell = new PlazaColumn(Name, "amount_to_sell", typeof(int), false);
			BestBuy = new PlazaColumn(Name, "best_buy", typeof(decimal), false);
			AmountToBuy = new PlazaColumn(Name, "amount_to_buy", typeof(int), false);
			Price = new PlazaColumn(Name, "price", typeof(decimal), false);
			Trend = new PlazaColumn(Name, "trend", typeof(decimal), false);
			Amount = new PlazaColumn(Name, "amount", typeof(int), false);
			DealTime = new PlazaColumn(Name, "deal_time", typeof(System.DateTime), false);
			MinPrice = new PlazaColumn(Name, "min_price", typeof(decimal), false);
			MaxPrice = new PlazaColumn(Name, "max_price", typeof(decimal), false);
			AvgPrice = new PlazaColumn(Name, "avg_price", typeof(decimal), false);
			PreviousPrice = new PlazaColumn(Name, "previous_price", typeof(decimal), false);
			DealCount = new PlazaColumn(Name, "deal_count", typeof(int), false);
			ContractCount = new PlazaColumn(Name, "contract_count", typeof(int), false);
			Capital = new PlazaColumn(Name, "capital", typeof(decimal), false);
			Position = new PlazaColumn(Name, "position", typeof(int), true);
			ModificationTime = new PlazaColumn(Name, "modt_time", typeof(System.DateTime), true);
			OrdersSellQuantity = new PlazaColumn(Name, "orders_sell", typeof(int), false);
			OrdersSellAmount = new PlazaColumn(Name, "orders_sell_amount", typeof(int), false);
			OrdersBuyQuantity = new PlazaColumn(Name, "orders_buy", typeof(int), false);
			OrdersBuyAmount = new PlazaColumn(Name, "orders_buy_amount", typeof(int), false);
			OpeningPrice = new PlazaColumn(Name, "openval", typeof(decimal), false);
			ClosingPrice = new PlazaColumn(Name, "closeval", typeof(decimal), false);
		}
	}
}
