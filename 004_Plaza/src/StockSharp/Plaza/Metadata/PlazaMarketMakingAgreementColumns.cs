namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_risk_repl.mm_agreements.
	/// </summary>
	public class PlazaMarketMakingAgreementColumns : PlazaColumns
	{
		/// <summary>
		/// id_agr - Код договора.
		/// </summary>
		public readonly PlazaColumn AgreementId;

		/// <summary>
		/// id_agr_string - Код договора.
		/// </summary>
		public readonly PlazaColumn Agreement;

		/// <summary>
		/// client_code - Торговый счет.
		/// </summary>
		public readonly PlazaColumn ClientCode;

		/// <summary>
		/// sasi - Срочный рынок.
		/// </summary>
		public readonly PlazaColumn IsFutures;

		internal PlazaMarketMakingAgreementColumns()
			: base("fut_risk_repl.mm_agreements")
		{
			// id_agr and id_agr_string both hold the agreement code, one as int and one as string.
			// sasi is read as a bool flag for the derivatives market.
			AgreementId = new PlazaColumn(Name, "id_agr", typeof(int), true);
			Agreement = new PlazaColumn(Name, "id_agr_string", typeof(string), true);
			ClientCode = new PlazaColumn(Name, "client_code", typeof(string), true);
			IsFutures = new PlazaColumn(Name, "sasi", typeof(bool), true);
		}
	}
}
