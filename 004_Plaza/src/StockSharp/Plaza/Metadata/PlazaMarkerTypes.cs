namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Вещественное число (тип колонки).
	/// </summary>
	public sealed class PlazaDouble
	{
	}

	/// <summary>
	/// Вещественное число с 4 знаками (тип колонки).
	/// </summary>
	public sealed class PlazaDouble4
	{
	}

	/// <summary>
	/// Десятичное число (тип колонки).
	/// </summary>
	public sealed class PlazaDecimal
	{
	}

	/// <summary>
	/// Десятичное число с 2 знаками (тип колонки).
	/// </summary>
	public sealed class PlazaDecimal2
	{
	}

	/// <summary>
	/// Бит (тип колонки).
	/// </summary>
	public sealed class PlazaBit
	{
	}

	/// <summary>
	/// Виды объёма в отчёте о поставке.
	/// </summary>
	public enum PlazaReportVolumeTypes
	{
	}

	/// <summary>
	/// Срочность сообщения ММВБ.
	/// </summary>
	public enum PlazaMcxMessageUrgentTypes
	{
	}

	/// <summary>
	/// Отправитель сообщения ММВБ.
	/// </summary>
	public enum PlazaMcxMessageFromTypes
	{
	}

	/// <summary>
	/// Признаки маркет-мейкерства.
	/// </summary>
	public enum MarketMakingSignModes
	{
	}
}
