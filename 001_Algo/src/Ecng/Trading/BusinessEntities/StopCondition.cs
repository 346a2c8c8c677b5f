namespace Ecng.Trading.BusinessEntities
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// Условие стоп-заявки; его параметры хранятся по имени.
	/// </summary>
	[Serializable]
	[DataContract]
	public class StopCondition
	{
		/// <summary>
		/// Создать <see cref="StopCondition"/>.
		/// </summary>
		public StopCondition()
		{
			Parameters = new Dictionary<string, object>();
		}

		/// <summary>
		/// Параметры условия по имени.
		/// </summary>
		[DataMember]
		public IDictionary<string, object> Parameters { get; private set; }

		/// <summary>
		/// Копия со своими параметрами.
		/// </summary>
		public virtual StopCondition Clone()
		{
			var clone = (StopCondition)MemberwiseClone();
			clone.Parameters = new Dictionary<string, object>(Parameters);
			return clone;
		}

		/// <summary>
		/// Заявки, которые нужно отправить, когда стакан выполняет условие; null, пока не выполняет.
		/// Условие без собственного срабатывания никогда не срабатывает в эмуляторе.
		/// </summary>
		public virtual IEnumerable<Order> TryActivate(MarketDepth depth)
		{
			return null;
		}
	}
}
