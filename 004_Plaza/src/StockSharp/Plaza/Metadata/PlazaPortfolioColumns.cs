namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Available columns of stream &quot;Portfolio&quot;.
	/// </summary>
	public class PlazaPortfolioColumns : PlazaColumns
	{
		/// <summary>
		/// Код клиента.
		/// </summary>
		public readonly
			PlazaColumn ClientCode;

		/// <summary>
		/// Коэффициент ГО.
		/// </summary>
		public readonly
			PlazaColumn CoeffGo;

		/// <summary>
		/// Коэффициент ликвидности.
		/// </summary>
		public readonly
			PlazaColumn CoeffLiquidity;

		/// <summary>
		/// Входящий остаток по денежным средствам.
		/// </summary>
		public readonly
			PlazaColumn MoneyOld;

		/// <summary>
		/// Денежные средства.
		/// </summary>
		public readonly
			PlazaColumn MoneyAmount;

		/// <summary>
		/// Чистые свободные денежные средства.
		/// </summary>
		public readonly
			PlazaColumn MoneyFree;

		/// <summary>
		/// Заблокированные денежные средства.
		/// </summary>
		public readonly
			PlazaColumn MoneyBlocked;

		/// <summary>
		/// Входящий остаток по обеспечению в виде ценных бумаг.
		/// </summary>
		public readonly
			PlazaColumn PledgeOld;

		/// <summary>
		/// Сумма обеспечения в виде ценных бумаг.
		/// </summary>
		public readonly
			PlazaColumn PledgeAmount;

		/// <summary>
		/// Свободное обеспечение в виде ценных бумаг.
		/// </summary>
		public readonly
			PlazaColumn PledgeFree;

		/// <summary>
		/// Заблокированное обеспечение в виде ценных бумаг.
		/// </summary>
		public readonly
			PlazaColumn PledgeBlocked;

		/// <summary>
		/// Гарантийное обеспечения.
		/// </summary>
		public readonly
			PlazaColumn VmReserve;

		/// <summary>
		/// Промежуточный клиринговый коэффициент.
		/// </summary>
		public readonly
			PlazaColumn VmInterClearing;

		/// <summary>
		/// Оценка неттинга в рублях.
		/// </summary>
		public readonly
			PlazaColumn Fee;

		/// <summary>
		/// Комиссия за операции торговой системы (в рублях).
		/// </summary>
		public readonly
			PlazaColumn FeeReserve;

		/// <summary>
		/// Лимит покупки ценных бумаг в режиме основные торги.
		/// </summary>
		public readonly
			PlazaColumn LimitSpotBuy;

		/// <summary>
		/// Лимит покупки, занятый на незаключенные сделки.
		/// </summary>
		public readonly
			PlazaColumn LimitSpotBuyUsed;

		/// <summary>
		/// Признак установки лимитов клиенту по принципу 100% ГО.
		/// </summary>
		public readonly
			PlazaColumn IsAutoUpdateLimit;

		/// <summary>
		/// Признак установки лимитов на режиме основные торги клиенту по принципу 100% стоимости сделки.
		/// </summary>
		public readonly
			PlazaColumn IsAutoUpdateSpotLimit;

		/// <summary>
		/// Признак отсутствия скидки на вариационную маржу по фьючерсным контрактам.
		/// </summary>
		public readonly
			PlazaColumn NoFutDiscount;

		/// <summary>
		/// Контроль лимита установлен.
		/// </summary>
		public readonly
			PlazaColumn LimitsSet;

		/// <summary>
		/// Премия по опционным контрактам.
		/// </summary>
		public readonly
			PlazaColumn Premium;

		/// <summary>
		/// Гарантийное обеспечение по опциону на покупку (для продавца) (в рублях).
		/// </summary>
		public readonly
			PlazaColumn PremiumOrderReserve;

		/// <summary>
		/// The constructor is internal, so only code in this assembly can build this column set. Of
		/// the twenty-three columns, only ClientCode, CoeffGo, MoneyOld, MoneyAmount,
		/// VmInterClearing and Fee are marked required.
		/// </summary>
		internal PlazaPortfolioColumns()
			: base("Portfolio")
		{
			ClientCode = new PlazaColumn(GetStream(), "Код клиента", typeof(String), true) 
			{
			};
			// The two coefficients are double, unlike the decimal money columns below. Only
			// CoeffGo is required.
			CoeffGo = new PlazaColumn(GetStream(), "Коэффициент ГО", typeof(double), true) 
			{
			};
			CoeffLiquidity = new PlazaColumn(GetStream(), "Коэффициент ликвидности", typeof(double), false) 
			{
			};
			// Money amounts in this stream use decimal, which stores base-10 fractions exactly.
			// For example, 0.1 + 0.2 gives exactly 0.3 in decimal but 0.30000000000000004 in
			// double.
			MoneyOld = new PlazaColumn(GetStream(), "Входящий остаток по денежным средствам", typeof(decimal), true) 
			{
			};
			MoneyAmount = new PlazaColumn(GetStream(), "Денежные средства", typeof(decimal), true) 
			{
			};
			MoneyFree = new PlazaColumn(GetStream(), "Чистые свободные денежные средства", typeof(decimal), false) 
			{
			};
			MoneyBlocked = new PlazaColumn(GetStream(), "Заблокированные денежные средства", typeof(decimal), false) 
			{
			};
			PledgeOld = new PlazaColumn(GetStream(), "Входящий остаток по обеспечению в виде ценных бумаг", typeof(decimal), false) 
			{
			};
			PledgeAmount = new PlazaColumn(GetStream(), "Сумма обеспечения в виде ценных бумаг", typeof(decimal), false) 
			{
			};
			PledgeFree = new PlazaColumn(GetStream(), "Свободное обеспечение в виде ценных бумаг", typeof(decimal), false) 
			{
			};
			PledgeBlocked = new PlazaColumn(GetStream(), "Заблокированное обеспечение в виде ценных бумаг", typeof(decimal), false) 
			{
			};
			VmReserve = new PlazaColumn(GetStream(), "Гарантийное обеспечения", typeof(decimal), false) 
			{
			};
			VmInterClearing = new PlazaColumn(GetStream(), "Промежуточный клиринговый коэффициент", typeof(decimal), true) 
			{
			};
			Fee = new PlazaColumn(GetStream(), "Оценка неттинга в рублях", typeof(decimal), true) 
			{
			};
			FeeReserve = new PlazaColumn(GetStream(), "Комиссия за операции торговой системы (в рублях)", typeof(decimal), false) 
			{
			};
			LimitSpotBuy = new PlazaColumn(GetStream(), "Лимит покупки ценных бумаг в режиме основные торги", typeof(decimal), false) 
			{
			};
			LimitSpotBuyUsed = new PlazaColumn(GetStream(), "Лимит покупки, занятый на незаключенные сделки", typeof(decimal), false) 
			{
			};
			// The four flag columns are bool and are marked not required.
			IsAutoUpdateLimit = new PlazaColumn(GetStream(), "Признак установки лимитов клиенту по принципу 100% ГО", typeof(bool), false) 
			{
			};
			IsAutoUpdateSpotLimit = new PlazaColumn(GetStream(), "Признак установки лимитов на режиме основные торги клиенту по принципу 100% стоимости сделки", typeof(bool), false) 
			{
			};
			NoFutDiscount = new PlazaColumn(GetStream(), "Признак отсутствия скидки на вариационную маржу по фьючерсным контрактам", typeof(bool), false) 
			{
			};
			LimitsSet = new PlazaColumn(GetStream(), "Контроль лимита установлен", typeof(bool), false) 
			{
			};
			Premium = new PlazaColumn(GetStream(), "Премия по опционным контрактам", typeof(decimal), false) 
			{
			};
			// Declared double, while the other money columns in this stream are decimal. C# has no
			// implicit conversion between double and decimal, so code that combines this value
			// with them needs an explicit cast.
			PremiumOrderReserve = new PlazaColumn(GetStream(), "Гарантийное обеспечение по опциону на покупку (для продавца) (в рублях)", typeof(double), false) 
			{
			};
		}
	}
}
