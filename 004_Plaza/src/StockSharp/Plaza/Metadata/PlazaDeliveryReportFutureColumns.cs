namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Колонки таблицы fut_risk_repl.delivery_report_futures.
	/// </summary>
	public class PlazaDeliveryReportFutureColumns : PlazaColumns
	{
		/// <summary>
		/// day - Дата отчета.
		/// </summary>
		public readonly PlazaColumn Date;

		/// <summary>
		/// client_code - Торговый счет.
		/// </summary>
		public readonly PlazaColumn ClientCode;

		/// <summary>
		/// volume_type - Тип: «0» позиция, «1» клиринговый оборот; «2» объем заявок; «3» клиринговый объем.
		/// </summary>
		public readonly PlazaColumn Type;

		/// <summary>
		/// isin_id - Внутр. код ФИ.
		/// </summary>
		public readonly PlazaColumn IsinId;

		/// <summary>
		/// position - позиция/объем.
		/// </summary>
		public readonly PlazaColumn Position;

		/// <summary>
		/// position_excl - позиция/объем без учета почасовой экспирации.
		/// </summary>
		public readonly PlazaColumn PositionExcl;

		/// <summary>
		/// position_unexec - позиция/объем, не принятая к исполнению.
		/// </summary>
		public readonly PlazaColumn PositionUnexec;

		/// <summary>
		/// unexec - есть доп. строка, содержащая данные по позициям, не принятым к исполнению.
		/// </summary>
		public readonly PlazaColumn Unexec;

		/// <summary>
		/// settl_pair - Расчетная пара.
		/// </summary>
		public readonly PlazaColumn SettlPair;

		/// <summary>
		/// asset_code - Код;
		/// </summary>
		public readonly PlazaColumn AssetCode;

		/// <summary>
		/// issue_code - Код выпуска;
		/// </summary>
		public readonly PlazaColumn IssueCode;

		/// <summary>
		/// oblig_rur - Обязательства в рублях.
		/// </summary>
		public readonly PlazaColumn ObligRur;

		/// <summary>
		/// oblig_qty - Обязательства в базисном активе.
		/// </summary>
		public readonly PlazaColumn ObligQty;

		/// <summary>
		/// fulfil_rur - Выполнение обязательств в рублях.
		/// </summary>
		public readonly PlazaColumn FulfilRur;

		/// <summary>
		/// fulfil_qty - Выполнение обязательств в базисном активе.
		/// </summary>
		public readonly PlazaColumn FulfilQty;

		/// <summary>
		/// step - Код клиринговой сессии.
		/// </summary>
		public readonly PlazaColumn Step;
		
		/// <summary>
		/// sess_id - Внутр. код сессии очередного клиринга.
		/// </summary>
		public readonly PlazaColumn SessionId;

		/// <summary>
		/// id_gen - генерация
		/// </summary>
		public readonly PlazaColumn IdGen;

		internal PlazaDeliveryReportFutureColumns()
			: base("fut_risk_repl.delivery_report_futures")
		{
			// Every column in this table passes true as the last argument.
			Date = new PlazaColumn(Name, "day", typeof(System.DateTime), true);
			ClientCode = new PlazaColumn(Name, "client_code", typeof(string), true);
			// volume_type is typed as the PlazaReportVolumeTypes enum rather than int. The summary
			// lists codes 0 to 3: position, clearing turnover, order volume and clearing volume.
			Type = new PlazaColumn(Name, "volume_type", typeof(PlazaReportVolumeTypes), true);
			IsinId = new PlazaColumn(Name, "isin_id", typeof(int), true);
			Position = new PlazaColumn(Name, "position", typeof(int), true);
			PositionExcl = new PlazaColumn(Name, "position_excl", typeof(int), true);
			PositionUnexec = new PlazaColumn(Name, "position_unexec", typeof(int), true);
			// unexec is a bool. Per its summary, when it is set the report has an extra row for
			// positions not accepted for execution, the same figure position_unexec holds.
			Unexec = new PlazaColumn(Name, "unexec", typeof(bool), true);
			SettlPair = new PlazaColumn(Name, "settl_pair", typeof(string), true);
			AssetCode = new PlazaColumn(Name, "asset_code", typeof(string), true);
			IssueCode = new PlazaColumn(Name, "issue_code", typeof(string), true);
			// Rouble amounts (oblig_rur, fulfil_rur) are decimal. Base-asset quantities
			// (oblig_qty, fulfil_qty) are long, so quantities beyond the int range stay whole.
			ObligRur = new PlazaColumn(Name, "oblig_rur", typeof(decimal), true);
			ObligQty = new PlazaColumn(Name, "oblig_qty", typeof(long), true);
			FulfilRur = new PlazaColumn(Name, "fulfil_rur", typeof(decimal), true);
			FulfilQty = new PlazaColumn(Name, "fulfil_qty", typeof(long), true);
			Step = new PlazaColumn(Name, "step", typeof(int), true);
			SessionId = new PlazaColumn(Name, "sess_id", typeof(int), true);
			IdGen = new PlazaColumn(Name, "id_gen", typeof(int), true);
		}
	}
}
