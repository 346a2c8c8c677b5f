namespace Ecng.Trading.BusinessEntities
{
	/// <summary>
	/// Направление заявки.
	/// </summary>
	public enum OrderDirections
	{
		/// <summary>
		/// Покупка.
		/// </summary>
		Buy,
		/// <summary>
		/// Продажа.
		/// </summary>
		Sell,
	}

	/// <summary>
	/// Состояние заявки.
	/// </summary>
	public enum OrderStates
	{
		/// <summary>
		/// Заявка еще не принята торговой системой.
		/// </summary>
		None,
		/// <summary>
		/// Заявка активна.
		/// </summary>
		Active,
		/// <summary>
		/// Заявка больше не активна (исполнена, снята или сработала).
		/// </summary>
		Done,
		/// <summary>
		/// Заявка не принята торговой системой.
		/// </summary>
		Failed,
	}

	/// <summary>
	/// Тип заявки.
	/// </summary>
	public enum OrderTypes
	{
		/// <summary>
		/// Лимитная заявка.
		/// </summary>
		Limit,
		/// <summary>
		/// Рыночная заявка.
		/// </summary>
		Market,
		/// <summary>
		/// Условная (стоп) заявка.
		/// </summary>
		Conditional,
	}

	/// <summary>
	/// Статус заявки, сообщенный торговой системой.
	/// </summary>
	public enum OrderStatus
	{
		/// <summary>
		/// Заявка отправлена на сервер.
		/// </summary>
		SentToServer,
		/// <summary>
		/// Заявка получена сервером.
		/// </summary>
		ReceiveByServer,
		/// <summary>
		/// Заявка принята.
		/// </summary>
		Accepted,
		/// <summary>
		/// Заявка не принята менеджером.
		/// </summary>
		NotAcceptedByManager,
		/// <summary>
		/// Заявка снята менеджером.
		/// </summary>
		CanceledByManager,
		/// <summary>
		/// Заявка не исполнена.
		/// </summary>
		NotDone,
		/// <summary>
		/// Ошибка шлюза.
		/// </summary>
		GateError,
	}

	/// <summary>
	/// Условие исполнения заявки.
	/// </summary>
	public enum OrderExecutionConditions
	{
		/// <summary>
		/// Поставить заявку в очередь.
		/// </summary>
		PutInQueue,
	}

	/// <summary>
	/// Тип инструмента.
	/// </summary>
	public enum SecurityTypes
	{
		/// <summary>
		/// Акция.
		/// </summary>
		Stock,
		/// <summary>
		/// Фьючерс.
		/// </summary>
		Future,
		/// <summary>
		/// Валюта.
		/// </summary>
		Currency,
	}

	/// <summary>
	/// Состояние торгов по инструменту.
	/// </summary>
	public enum SecurityStates
	{
		/// <summary>
		/// Инструмент торгуется.
		/// </summary>
		Trading,
		/// <summary>
		/// Торги по инструменту остановлены.
		/// </summary>
		Stoped,
	}

	/// <summary>
	/// Способ округления цены до шага цены.
	/// </summary>
	public enum ShrinkRules
	{
		/// <summary>
		/// До ближайшего значения.
		/// </summary>
		Auto,
		/// <summary>
		/// В меньшую сторону.
		/// </summary>
		Less,
		/// <summary>
		/// В большую сторону.
		/// </summary>
		More,
	}

	/// <summary>
	/// Какая цена стакана считается рыночной.
	/// </summary>
	public enum MarketPriceTypes
	{
		/// <summary>
		/// Лучшая цена противоположной стороны.
		/// </summary>
		Opposite,
		/// <summary>
		/// Лучшая цена своей стороны.
		/// </summary>
		Following,
		/// <summary>
		/// Середина между лучшими ценами.
		/// </summary>
		Middle,
	}

	/// <summary>
	/// Вид <see cref="Unit"/>.
	/// </summary>
	public enum UnitTypes
	{
		/// <summary>
		/// Абсолютное значение.
		/// </summary>
		Absolute,
		/// <summary>
		/// Процент от цены.
		/// </summary>
		Percent,
		/// <summary>
		/// Количество шагов цены инструмента.
		/// </summary>
		Step,
	}
}
