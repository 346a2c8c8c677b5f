namespace Ecng.Trading.Algo.History
{
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Хранилище инструментов.
	/// </summary>
	public interface ISecurityStorage
	{
		/// <summary>
		/// Все инструменты хранилища.
		/// </summary>
		IEnumerable<Security> Securities { get; }

		/// <summary>
		/// Загрузить инструмент по идентификатору.
		/// </summary>
		Security LoadById(string id);

		/// <summary>
		/// Сохранить инструмент.
		/// </summary>
		void Save(Security security);
	}
}
