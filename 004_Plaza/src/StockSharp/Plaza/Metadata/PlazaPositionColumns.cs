namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Available columns of stream &quot;Position&quot;.
	/// </summary>
	public class PlazaPositionColumns : PlazaColumns
	{
		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public readonly
			PlazaColumn IsinId;

		/// <summary>
		/// Код клиента.
		/// </summary>
		public readonly
			PlazaColumn ClientCode;

		/// <summary>
		/// Открытый лимит.
		/// </summary>
		public readonly
			PlazaColumn OpenQty;

		/// <summary>
		/// Количество ценных бумаг в совершённых сделках покупкок.
		/// </summary>
		public readonly
			PlazaColumn BuysQty;

		/// <summary>
		/// Количество ценных бумаг в совершённых сделках продажах.
		/// </summary>
		public readonly
			PlazaColumn SellsQty;

		/// <summary>
		/// Текущая позиция выраженная в количестве ценных бумаг, (указанных в параметре «Кол-во», умноженных на текущий множитель.
		/// </summary>
		public readonly
			PlazaColumn Pos;

		/// <summary>
		/// Сумма сделок в валюте цены.
		/// </summary>
		public readonly
			PlazaColumn NetVolumeRur;

		/// <summary>
		/// Номер последней сделки по инструменту.
		/// </summary>
		public readonly
			PlazaColumn LastTradeId;

		/// <summary>
		/// Средняя цена на открытом остатке.
		/// </summary>
		public readonly
			PlazaColumn AveragePrice;

		/// <summary>
		/// The required columns are IsinId, ClientCode, OpenQty, Pos and AveragePrice. Quantities
		/// are int, NetVolumeRur is decimal and AveragePrice is double.
		/// </summary>
		internal PlazaPositionColumns()
			: base("Position")
		{
			IsinId = new PlazaColumn(GetStream(), "Идентификатор инструмента", typeof(int), true) 
			{
			};
			ClientCode = new PlazaColumn(GetStream(), "Код клиента", typeof(String), true) 
			{
			};
			OpenQty = new PlazaColumn(GetStream(), "Открытый лимит", typeof(int), true) 
			{
			};
			BuysQty = new PlazaColumn(GetStream(), "Количество ценных бумаг в совершённых сделках покупкок", typeof(int), false) 
			{
			};
			SellsQty = new PlazaColumn(GetStream(), "Количество ценных бумаг в совершённых сделках продажах", typeof(int), false) 
			{
			};
			Pos = new PlazaColumn(GetStream(), "Текущая позиция выраженная в количестве ценных бумаг, (указанных в параметре", typeof(int), true) 
			{
			};
			NetVolumeRur = new PlazaColumn(GetStream(), "Сумма сделок в валюте цены", typeof(decimal), false) 
			{
			};
			// Int64, like the trade ids in the trade streams, while the quantity columns in this
			// stream are int.
			LastTradeId = new PlazaColumn(GetStream(), "Номер последней сделки по инструменту", typeof(System.Int64), false) 
			{
			};
			AveragePrice = new PlazaColumn(GetStream(), "Средняя цена на открытом остатке", typeof(double), true) 
			{
			};
		}
	}
}
