namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// <p>Таблица "Сделки" ("trades" из схемы "Mcx.ini").</p>
	/// </summary>
	public class PlazaMcxTradesSpotColumns : PlazaMcxTradesColumns
	{
		/// <summary>
		/// <p>Объем сделки.</p>
		/// <p>"VALUE".</p>
		/// </summary>
		public readonly PlazaColumn Value;

		/// <summary>
		/// <p>Накопленный купонный доход на дату заключения сделки.</p>
		/// <p>"ACCRUEDINT".</p>
		/// </summary>
		public readonly PlazaColumn Accruedint;

		/// <summary>
		/// <p>Ставка РЕПО, %.</p>
		/// <p>"REPORATE".</p>
		/// </summary>
		public readonly PlazaColumn RepoRate;

		/// <summary>
		/// <p>Цена второй части сделки РЕПО.</p>
		/// <p>"REPOVALUE".</p>
		/// </summary>
		public readonly PlazaColumn RepoValue;

		/// <summary>
		/// <p>Объем сделки РЕПО в контрольном диапазоне цен с корзиной.</p>
		/// <p>"Repo2Value".</p>
		/// </summary>
		public readonly PlazaColumn Repo2Value;

		/// <summary>
		/// <p>Срок РЕПО.</p>
		/// <p>"REPOTERM".</p>
		/// </summary>
		public readonly PlazaColumn RepoTerm;

		/// <summary>
		/// <p>Дата расчетов.</p>
		/// <p>"SETTLEDATE".</p>
		/// </summary>
		public readonly PlazaColumn SettleDate;

		/// <summary>
		/// <p>Цена открытия.</p>
		/// <p>"OPEN".</p>
		/// </summary>
		public readonly PlazaColumn Open;

		/// <summary>
		/// The spot variant reads VALUE and ACCRUEDINT as PlazaDouble4 instead of PlazaDecimal.
		/// Code that handles both variants must allow for the different types.
		/// </summary>
		internal PlazaMcxTradesSpotColumns() : base(@"trades")
		{
			Value = new PlazaColumn(GetTableName(), "VALUE", typeof(PlazaDouble4), false);

			Accruedint = new PlazaColumn(GetTableName(), "ACCRUEDINT", typeof(PlazaDouble4), false);

			RepoRate = new PlazaColumn(GetTableName(), "REPORATE", typeof(PlazaDouble), false);

			RepoValue = new PlazaColumn(GetTableName(), "REPOVALUE", typeof(PlazaDouble4), false);

			// This exchange name is passed in mixed case. Keep it exactly as written.
			Repo2Value = new PlazaColumn(GetTableName(), "Repo2Value", typeof(PlazaDouble4), false);

			RepoTerm = new PlazaColumn(GetTableName(), "REPOTERM", typeof(Int32), false);

			SettleDate = new PlazaColumn(GetTableName(), "SETTLEDATE", typeof(DateTime), false);

			Open = new PlazaColumn(GetTableName(), "OPEN", typeof(Double), false);

		}
	}
}
