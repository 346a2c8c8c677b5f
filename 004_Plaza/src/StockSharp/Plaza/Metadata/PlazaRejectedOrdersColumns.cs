namespace StockSharp.Plaza.Metadata
{
	using System;

	/// <summary>
	/// Отвергнутые заявки.
	/// </summary>
	public abstract class PlazaRejectedOrdersDerivativeColumns : PlazaColumns
	{
		/// <summary>
		/// Номер заявки в торговой системе.
		/// </summary>
		public readonly
			PlazaColumn OrderId;

		/// <summary>
		/// Номер торговой сессии.
		/// </summary>
		public readonly
			PlazaColumn SessionId;

		/// <summary>
		/// Код клиента.
		/// </summary>
		public readonly
			PlazaColumn ClientCode;

		/// <summary>
		/// Время размещения заявки (UTC).
		/// </summary>
		public readonly
			PlazaColumn Moment;

		/// <summary>
		/// Время отвержения заявки.
		/// </summary>
		public readonly
			PlazaColumn RejectMoment;

		/// <summary>
		/// Идентификатор инструмента.
		/// </summary>
		public readonly
			PlazaColumn IsinId;

		/// <summary>
		/// Направление заявки: «0» – покупка «1» – продажа.
		/// </summary>
		public readonly
			PlazaColumn Direction;

		/// <summary>
		/// Количество.
		/// </summary>
		public readonly
			PlazaColumn Amount;

		/// <summary>
		/// Цена.
		/// </summary>
		public readonly
			PlazaColumn Price;

		/// <summary>
		/// Дата окончания жизни заявки.
		/// </summary>
		public readonly
			PlazaColumn ExpirationDate;

		/// <summary>
		/// Первоначальный номер заявки.
		/// </summary>
		public readonly
			PlazaColumn FirstOrderId;

		/// <summary>
		/// Код ошибки.
		/// </summary>
		public readonly
			PlazaColumn ReturnCode;

		/// <summary>
		/// Текст о причине ошибки сделки.
		/// </summary>
		public readonly
			PlazaColumn ReturnMessage;

		/// <summary>
		/// Содержимое поля Comment.
		/// </summary>
		public readonly
			PlazaColumn Comment;

		/// <summary>
		/// Логин.
		/// </summary>
		public readonly
			PlazaColumn LoginFrom;

		/// <summary>
		/// Внутренний код участника.
		/// </summary>
		public readonly
			PlazaColumn ExtId;

		/// <summary>
		/// Derives straight from PlazaColumns, not from the order base classes, so it inherits no
		/// order columns. Its ClientCode, Comment, LoginFrom and ExtId are separate fields declared
		/// here. All sixteen columns are marked required. RejectedOrdersFuture and
		/// RejectedOrdersOption share this set and differ only by stream name.
		/// </summary>
		internal PlazaRejectedOrdersDerivativeColumns(String tableName)
			: base(tableName)
		{
			OrderId = new PlazaColumn(GetStream(), "Номер заявки в торговой системе", typeof(System.Int64), true) 
			{
			};
			SessionId = new PlazaColumn(GetStream(), "Номер торговой сессии", typeof(int), true) 
			{
			};
			ClientCode = new PlazaColumn(GetStream(), "Код клиента", typeof(System.String), true) 
			{
			};
			Moment = new PlazaColumn(GetStream(), "Время размещения заявки (UTC)", typeof(System.DateTime), true) 
			{
			};
			RejectMoment = new PlazaColumn(GetStream(), "Время отвержения заявки", typeof(System.DateTime), true) 
			{
			};
			IsinId = new PlazaColumn(GetStream(), "Идентификатор инструмента", typeof(int), true) 
			{
			};
			Direction = new PlazaColumn(GetStream(), "Направление заявки", typeof(bool), true) 
			{
			};
			Amount = new PlazaColumn(GetStream(), "Количество", typeof(int), true) 
			{
			};
			Price = new PlazaColumn(GetStream(), "Цена", typeof(System.Double), true) 
			{
			};
			ExpirationDate = new PlazaColumn(GetStream(), "Дата окончания жизни заявки", typeof(System.DateTime), true) 
			{
			};
			// Int64 like OrderId, so either column can hold a value of the other.
			FirstOrderId = new PlazaColumn(GetStream(), "Первоначальный номер заявки", typeof(System.Int64), true) 
			{
			};
			ReturnCode = new PlazaColumn(GetStream(), "Код ошибки", typeof(int), true) 
			{
			};
			ReturnMessage = new PlazaColumn(GetStream(), "Текст о причине ошибки сделки", typeof(System.String), true) 
			{
			};
			Comment = new PlazaColumn(GetStream(), "Содержимое поля Comment", typeof(System.String), true) 
			{
			};
			LoginFrom = new PlazaColumn(GetStream(), "Логин", typeof(System.String), true) 
			{
			};
			ExtId = new PlazaColumn(GetStream(), "Внутренний код участника", typeof(int), true) 
			{
			};
		}
	}

	/// <summary>
	/// Available columns of stream &quot;RejectedOrdersFuture&quot;.
	/// </summary>
	public class PlazaRejectedOrdersFutureColumns : PlazaRejectedOrdersDerivativeColumns
	{
		/// <summary>
		/// Adds nothing; the option counterpart has the same sixteen columns under another stream
		/// name.
		/// </summary>
		internal PlazaRejectedOrdersFutureColumns()
			: base("RejectedOrdersFuture")
		{
		}
	}

	/// <summary>
	/// Available columns of stream &quot;RejectedOrdersOption&quot;.
	/// </summary>
	public class PlazaRejectedOrdersOptionColumns : PlazaRejectedOrdersDerivativeColumns
	{
		internal PlazaRejectedOrdersOptionColumns()
			: base("RejectedOrdersOption")
		{
		}
	}
}
