namespace StockSharp.Plaza.Metadata
{
	/// <summary>
	/// Базовый вид типа Plaza.
	/// </summary>
	public enum PlazaBaseType
	{
		/// <summary>
		/// Простой тип.
		/// </summary>
		Simple,

		/// <summary>
		/// Число с фиксированной точностью.
		/// </summary>
		Decimal,

		/// <summary>
		/// Строка.
		/// </summary>
		Char,
	}
}
