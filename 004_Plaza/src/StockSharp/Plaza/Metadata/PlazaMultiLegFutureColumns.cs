namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Таблица "Ноги расширенных фьючерсов" ("multileg" из схемы "Fut.ini").</p>
	/// </summary>
	public class PlazaMultiLegFutureColumns : PlazaColumns
	{
		/// <summary>
		/// <p>Номер сессии.</p>
		/// <p>"SESSIONID".</p>
		/// </summary>
		public readonly PlazaColumn SessionId;

		/// <summary>
		/// <p>Внутренний номер фьючерса с выделенным пулом ликвидности.</p>
		/// <p>"ISINID".</p>
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// <p>Внутренний номер ноги расширенного фьючерса.</p>
		/// <p>"ISINIDLEG".</p>
		/// </summary>
		public readonly PlazaColumn IsinIdLeg;

		/// <summary>
		/// <p>Количество контрактов ноги расширенного фьючерса, выраженное в долях количества контрактов фьючерса с выделенным пулом ликвидности.</p>
		/// <p>"QTYRATIO".</p>
		/// </summary>
		public readonly PlazaColumn QtyRatio;

		/// <summary>
		/// Describes how legs map to a multi-leg future. All four columns are Int32.
		/// </summary>
		internal PlazaMultiLegFutureColumns() : base(@"multileg")
		{
			SessionId = new PlazaColumn(GetTableName(), "SESSIONID", typeof(Int32), true);

			IsinId = new PlazaColumn(GetTableName(), "ISINID", typeof(Int32), true);

			// IsinId and IsinIdLeg use the same Int32 type, so they can be joined against each
			// other.
			IsinIdLeg = new PlazaColumn(GetTableName(), "ISINIDLEG", typeof(Int32), true);

			// QtyRatio is an integer ratio of leg contracts to contracts of the main future.
			QtyRatio = new PlazaColumn(GetTableName(), "QTYRATIO", typeof(Int32), true);

		}
	}
}
