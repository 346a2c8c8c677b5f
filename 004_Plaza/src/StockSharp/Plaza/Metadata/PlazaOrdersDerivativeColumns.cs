namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Абстрактная таблица "Неторговые заявки на расширенных фьючерсах, опционах и фьючерсах" ("orders" из схемы "Fut.ini").</p>
	/// </summary>
	public abstract class PlazaOrdersDerivativeColumns : PlazaBaseOrdersColumns
	{
		/// <summary>
		/// <p>Код получателя.</p>
		/// <p>"CLIENTCODE".</p>
		/// </summary>
		public readonly PlazaColumn ClientCode;

		/// <summary>
		/// <p>Коментарий (определяемый участником).</p>
		/// <p>"COMMENT".</p>
		/// </summary>
		public readonly PlazaColumn Comment;

		/// <summary>
		/// <p>Признак хеджирующей заявки.</p>
		/// <p>"HEDGE".</p>
		/// </summary>
		public readonly PlazaColumn Hedge;

		/// <summary>
		/// <p>Признак агентской заявки.</p>
		/// <p>"TRUST".</p>
		/// </summary>
		public readonly PlazaColumn Trust;

		/// <summary>
		/// <p>Номер, присваиваемый заявке брокером / трейдером.</p>
		/// <p>"EXTID".</p>
		/// </summary>
		public readonly PlazaColumn ExtId;

		/// <summary>
		/// <p>Торговый код.</p>
		/// <p>"LOGINFROM".</p>
		/// </summary>
		public readonly PlazaColumn LoginFrom;

		/// <summary>
		/// <p>Код трейдера "кому".</p>
		/// <p>"BROKERTO".</p>
		/// </summary>
		public readonly PlazaColumn BrokerTo;

		/// <summary>
		/// <p>Код группы для нательных счетов "кому".</p>
		/// <p>"BROKERTORTS".</p>
		/// </summary>
		public readonly PlazaColumn BrokerToRts;

		/// <summary>
		/// <p>Дата снятия заявки.</p>
		/// <p>"DATEORDEREXPIRATION".</p>
		/// </summary>
		public readonly PlazaColumn DateOrderExpiration;

		/// <summary>
		/// <p>Номер 1-й части сделки РЕПО.</p>
		/// <p>"ORDERID1".</p>
		/// </summary>
		public readonly PlazaColumn OrderId1;

		/// <summary>
		/// <p>Код группы для нательных счетов "от кого".</p>
		/// <p>"BROKERFROMRTS".</p>
		/// </summary>
		public readonly PlazaColumn BrokerFromRts;

		/// <summary>
		/// The base constructor runs first and adds the shared order columns from
		/// PlazaBaseOrdersColumns. The columns below come after them.
		/// </summary>
		internal PlazaOrdersDerivativeColumns(string rs) 
			: base(rs)
		{
			// ClientCode, ExtId and DateOrderExpiration are created with the flag set to true.
			ClientCode = new PlazaColumn(GetTableName(), "CLIENTCODE", typeof(char), true);

			Comment = new PlazaColumn(GetTableName(), "COMMENT", typeof(char), true);

			// Hedge and Trust are read as bool and created with the false flag.
			Hedge = new PlazaColumn(GetTableName(), "HEDGE", typeof(bool), false);

			Trust = new PlazaColumn(GetTableName(), "TRUST", typeof(bool), false);

			ExtId = new PlazaColumn(GetTableName(), "EXTID", typeof(Int32), true);

			LoginFrom = new PlazaColumn(GetTableName(), "LOGINFROM", typeof(char), false);

			BrokerTo = new PlazaColumn(GetTableName(), "BROKERTO", typeof(char), false);

			BrokerToRts = new PlazaColumn(GetTableName(), "BROKERTORTS", typeof(char), false);

			DateOrderExpiration = new PlazaColumn(GetTableName(), "DATEORDEREXPIRATION", typeof(DateTime), true);

			// OrderId1 is read as Int64, the same type as the other order ids.
			OrderId1 = new PlazaColumn(GetTableName(), "ORDERID1", typeof(Int64), false);

			BrokerFromRts = new PlazaColumn(GetTableName(), "BROKERFROMRTS", typeof(char), false);

		}
	}
}
