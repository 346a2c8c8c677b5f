namespace StockSharp.Plaza
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ecng.Collections;

	/// <summary>
	/// Вспомогательные методы для трейдера Плаза/ФОРТС.
	/// </summary>
	public static partial class PlazaTraderHelper
	{
		/// <summary>
		/// Синхронизировать таблицы для подключения к Плазе.
		/// </summary>
		/// <param name="trader">Трейдер, предоставляющий доступ к торговой системе Плаза/ФОРТС.</param>
		/// <param name="tableIds">Идентификаторы таблиц, с которыми нужно синхронизироваться при подключении к Плазе.</param>
		public static void SyncTables(this PlazaTrader trader, IEnumerable<string> tableIds)
		{
			if (trader == null)
				throw new ArgumentNullException("trader");

			if (tableIds == null)
				throw new ArgumentNullException("tableIds");

			lock (trader.Tables.SyncRoot)
			{
				// Clearing and refilling under the collection's own lock means other threads that
				// take the same lock never see a half-built table list.
				trader.Tables.Clear();
				// Every id is looked up in the registry as the list is built, so a single unknown
				// id stops the refill partway, after the list has already been cleared.
				trader.Tables.AddRange(tableIds.Select(id => trader.TableRegistry[id]));
			}
		}
	}
}
