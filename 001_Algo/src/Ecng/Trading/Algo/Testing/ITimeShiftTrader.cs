namespace Ecng.Trading.Algo.Testing
{
	using System;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Шлюз, биржевое время которого сдвигает вызывающий код.
	/// </summary>
	public interface ITimeShiftTrader : ITrader
	{
		/// <summary>
		/// Сбросить курсор эмулятора к определенной дате.
		/// </summary>
		/// <param name="from">Дата и время.</param>
		void Reset(DateTime from);

		/// <summary>
		/// Выполнить сдвиг курсора эмулятора на определенное время.
		/// </summary>
		/// <param name="time">Время, на которое необходимо сдвинуть курсор эмулятора.</param>
		void Goto(DateTime time);
	}
}
