namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Available columns of stream &quot;PenaltyAll&quot;.
	/// </summary>
	public class PlazaPenaltyAllColumns : PlazaPenaltyColumns
	{
		/// <summary>
		/// Число баллов назначенных штрафов.
		/// </summary>
		public readonly
			PlazaColumn Points;

		/// <summary>
		/// Размер понесенных штрафов (в рублях).
		/// </summary>
		public readonly
			PlazaColumn Fee;

		/// <summary>
		/// Time, Login and SesionId from PlazaPenaltyColumns are created before Points and Fee,
		/// because the base constructor runs first. This class is declared above its base in the
		/// file, which C# allows.
		/// </summary>
		internal PlazaPenaltyAllColumns()
			: base("PenaltyAll")
		{
			Points = new PlazaColumn(GetStream(), "Чать баллов назначенных штрафов", typeof(int), true) 
			{
			};
			Fee = new PlazaColumn(GetStream(), "Размер понесенных штрафов (в рублях)", typeof(System.Double), true) 
			{
			};
		}
	}

	/// <summary>
	/// Penalty.
	/// </summary>
	public abstract class PlazaPenaltyColumns : PlazaColumns
	{
		/// <summary>
		/// Время обновления записи (в милисекундах прошедших с 1 янв 1970 г.).
		/// </summary>
		public readonly
			PlazaColumn Time;

		/// <summary>
		/// Идентификатор логина.
		/// </summary>
		public readonly
			PlazaColumn Login;

		/// <summary>
		/// Номер торговой сессии.
		/// </summary>
		public readonly
			PlazaColumn SesionId;

		/// <summary>
		/// Shared by PenaltyAll and PenaltyDetails. All three columns here are required.
		/// </summary>
		internal PlazaPenaltyColumns(String tableName)
			: base(tableName)
		{
			// Declared Int64 rather than int because a millisecond count soon outgrows an int. An
			// int holds at most 2,147,483,647, which is only about 24.8 days of milliseconds.
			Time = new PlazaColumn(GetStream(), "Время обновления записи (в милисекундах прошедших с 1 янв 1970 г.)", typeof(System.Int64), true) 
			{
			};
			Login = new PlazaColumn(GetStream(), "Идентификатор логина", typeof(System.String), true) 
			{
			};
			SesionId = new PlazaColumn(GetStream(), "Номер торговой сессии", typeof(int), true) 
			{
			};
		}
	}

	/// <summary>
	/// Штрафы с подробной информацией.
	/// </summary>
	public class PlazaPenaltyDetailsColumns : PlazaPenaltyColumns
	{
		/// <summary>
		///  Тип штрафа.
		/// </summary>
		public readonly
			PlazaColumn Type;

		/// <summary>
		/// Код ошибки.
		/// </summary>
		public readonly
			PlazaColumn ErrorCode;

		/// <summary>
		/// Число ошибок.
		/// </summary>
		public readonly
			PlazaColumn Count;

		/// <summary>
		/// Passes PenaltyDetails as its stream name. Its three extra columns are required ints,
		/// added after the base columns.
		/// </summary>
		internal PlazaPenaltyDetailsColumns()
			: base("PenaltyDetails")
		{
			Type = new PlazaColumn(GetStream(), "Тип штрафа", typeof(int), true) 
			{
			};
			ErrorCode = new PlazaColumn(GetStream(), "Код ошибки", typeof(int), true) 
			{
			};
			Count = new PlazaColumn(GetStream(), "Число ошибок", typeof(int), true) 
			{
			};
		}
	}
}
