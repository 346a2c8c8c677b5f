namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_repl.futinfo_<N>.
	/// </summary>
	public class PlazaFutInstrumentsColumns : PlazaColumns
	{
		/// <summary>
		/// isin_id - Внутренний код контракта.
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// short_isin - Краткий международный код.
		/// </summary>
		public readonly PlazaColumn ShortIsin;

		/// <summary>
		/// isin - Международный код идентификации.
		/// </summary>
		public readonly PlazaColumn Isin;

		/// <summary>
		/// name_bsafi - Краткое наименование.
		/// </summary>
		public readonly PlazaColumn Name;

		/// <summary>
		/// inst_term - Срок действия (без учета спец. условий).
		/// </summary>
		public readonly PlazaColumn InstTerm;

		/// <summary>
		/// is_limited_fut - ?
		/// </summary>
		public readonly PlazaColumn IsLimited;
		
		/// <summary>
		/// limit_up_opt - Трехмесячная верхняя граница колебания цен.
		/// </summary>
		public readonly PlazaColumn LimitUpOpt;
		
		/// <summary>
		/// limit_down_opt - Трехмесячная нижная граница колебания цен.
		/// </summary>
		public readonly PlazaColumn LimitDownOpt;
		
		/// <summary>
		/// old_kotir - Несентябрьская (стартовая) котировка.
		/// </summary>
		public readonly PlazaColumn OldKotir;

		/// <summary>
		/// code_vcb - Код ВЦБ.
		/// </summary>
		public readonly PlazaColumn CodeVcb;

		/// <summary>
		/// minstep - Шаг цены.
		/// </summary>
		public readonly PlazaColumn MinStep;
		
		/// <summary>
		/// lot_volume - Количество базисного актива в контракте.
		/// </summary>
		public readonly PlazaColumn LotVolume;
		
		/// <summary>
		/// step_price - Стоимость шага цены.
		/// </summary>
		public readonly PlazaColumn StepPrice;
		
		/// <summary>
		/// d_end - Последний день обращения (включительно).
		/// </summary>
		public readonly PlazaColumn DateEnd;
		
		/// <summary>
		/// last_cl_quote - Расчетная цена предыдущего клирингового расчета.
		/// </summary>
		public readonly PlazaColumn LastClearingQuote;
		
		/// <summary>
		/// signs - ?
		/// </summary>
		public readonly PlazaColumn Signs;

		/// <summary>
		/// roundto - ?
		/// </summary>
		public readonly PlazaColumn RoundTo;

		/// <summary>
		/// is_spread - Спр. контракт.
		/// </summary>
		public readonly PlazaColumn IsSpread;

		/// <summary>
		/// coeff - ?
		/// </summary>
		public readonly PlazaColumn Coeff;

		/// <summary>
		/// d_expiry - Дата экспирации.
		/// </summary>
		public readonly PlazaColumn DateExpiry;

		/// <summary>
		/// percent - Котируется в %.
		/// </summary>
		public readonly PlazaColumn IsPercent;

		/// <summary>
		/// percent_rate - ?
		/// </summary>
		public readonly PlazaColumn PercentRate;

		/// <summary>
		/// volat_low - ?
		/// </summary>
		public readonly PlazaColumn VolatilityMin;

		/// <summary>
		/// volat_high - ?
		/// </summary>
		public readonly PlazaColumn VolatilityMax;

		/// <summary>
		/// price_dir - Знак цены (0=положительная, 1=отрицательная).
		/// </summary>
		public readonly PlazaColumn PriceDir;

		/// <summary>
		/// multileg_type - Тип мультиконтракта.
		/// </summary>
		public readonly PlazaColumn MultilegType;

		/// <summary>
		/// legs_qty - Кол-во отдельных доп. спр. в мультиконтракте (валидно для мультиконтрактов).
		/// </summary>
		public readonly PlazaColumn LegsQty;

		/// <summary>
		/// step_price_clr - ?
		/// </summary>
		public readonly PlazaColumn StepPriceClr;

		/// <summary>
		/// step_price_interclr - ?
		/// </summary>
		public readonly PlazaColumn StepPriceInterClr;

		/// <summary>
		/// step_price_curr - ?
		/// </summary>
		public readonly PlazaColumn StepPriceCurr;

		/// <summary>
		/// d_start - Дата начала обращения.
		/// </summary>
		public readonly PlazaColumn DateStart;

		/// <summary>
		/// is_limit_opt - Признак долгосрочного контракта.
		/// </summary>
		public readonly PlazaColumn IsLimitOpt;

		/// <summary>
		/// The table name keeps the literal &lt;N&gt; and goes to the base exactly as written;
		/// nothing in this class puts a number in its place. The Name field (name_bsafi) hides the
		/// inherited table name, so every column uses base.Name.
		/// </summary>
		internal PlazaFutInstrumentsColumns()
			: base("fut_repl.futinfo_<N>")
		{
			IsinId = new PlazaColumn(base.Name, "isin_id", typeof(int), true);
			ShortIsin = new PlazaColumn(base.Name, "short_isin", typeof(string), true);
			Isin = new PlazaColumn(base.Name, "isin", typeof(string), true);
			Name = new PlazaColumn(base.Name, "name_bsafi", typeof(string), true);
			InstTerm = new PlazaColumn(base.Name, "inst_term", typeof(int), true);
			CodeVcb = new PlazaColumn(base.Name, "code_vcb", typeof(string), true);

			// The columns are created in groups that do not follow the declaration order above.
			// Each readonly field is still set exactly once.
			IsLimited = new PlazaColumn(base.Name, "is_limited_fut", typeof(bool), true);
			OldKotir = new PlazaColumn(base.Name, "old_kotir", typeof(decimal), true);

			RoundTo = new PlazaColumn(base.Name, "roundto", typeof(int), true);
			MinStep = new PlazaColumn(base.Name, "minstep", typeof(decimal), true);
			// lot_volume is an int count of the base asset per contract. minstep and step_price
			// are decimal. With a minstep of 10 and a step_price of 6.5, a 50-point move is 5
			// steps and is worth 32.5.
			LotVolume = new PlazaColumn(base.Name, "lot_volume", typeof(int), true);
			StepPrice = new PlazaColumn(base.Name, "step_price", typeof(decimal), true);
			DateEnd = new PlazaColumn(base.Name, "d_end", typeof(System.DateTime), true);

			IsSpread = new PlazaColumn(base.Name, "is_spread", typeof(bool), true);
			Coeff = new PlazaColumn(base.Name, "coeff", typeof(decimal), true);
			DateExpiry = new PlazaColumn(base.Name, "d_expiry", typeof(System.DateTime), true);

			// percent marks a contract quoted in percent. The decimal percent_rate is created
			// beside it.
			IsPercent = new PlazaColumn(base.Name, "percent", typeof(bool), true);
			PercentRate = new PlazaColumn(base.Name, "percent_rate", typeof(decimal), true);
			LastClearingQuote = new PlazaColumn(base.Name, "last_cl_quote", typeof(decimal), true);

			Signs = new PlazaColumn(base.Name, "signs", typeof(int), true);
			VolatilityMin = new PlazaColumn(base.Name, "volat_low", typeof(decimal), true);
			VolatilityMax = new PlazaColumn(base.Name, "volat_high", typeof(decimal), true);
			// price_dir is a byte. Per its summary, 0 means a positive price and 1 a negative one.
			PriceDir = new PlazaColumn(base.Name, "price_dir", typeof(byte), true);

			MultilegType = new PlazaColumn(base.Name, "multileg_type", typeof(int), true);
			// Per its summary, legs_qty counts the separate spread legs and is meaningful only for
			// multileg contracts. Read it together with multileg_type.
			LegsQty = new PlazaColumn(base.Name, "legs_qty", typeof(int), true);
			StepPriceClr = new PlazaColumn(base.Name, "step_price_clr", typeof(decimal), true);
			StepPriceInterClr = new PlazaColumn(base.Name, "step_price_interclr", typeof(decimal), true);
			StepPriceCurr = new PlazaColumn(base.Name, "step_price_curr", typeof(decimal), true);

			DateStart = new PlazaColumn(base.Name, "d_start", typeof(System.DateTime), true);
			IsLimitOpt = new PlazaColumn(base.Name, "is_limit_opt", typeof(bool), true);
			// limit_up_opt and limit_down_opt are the three-month upper and lower price bounds.
			// is_limit_opt, just above, flags a long-term contract.
			LimitUpOpt = new PlazaColumn(base.Name, "limit_up_opt", typeof(decimal), true);
			LimitDownOpt = new PlazaColumn(base.Name, "limit_down_opt", typeof(decimal), true);
		}
	}
}
