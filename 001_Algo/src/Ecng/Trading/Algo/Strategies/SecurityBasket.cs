using System.Collections.Generic;

using Ecng.Collections;

using Ecng.Trading.BusinessEntities;

namespace Ecng.Trading.Algo.Strategies
{
	/// <summary>
	/// Группа инструментов, используемых стратегией.
	/// </summary>
	public class SecurityBasket : Security
	{
		private IList<Security> _securities;

		/// <summary>
		/// Создать <see cref="SecurityBasket"/>.
		/// </summary>
		public SecurityBasket()
		{
			// Starts as an empty synchronized list so members can be added from several threads;
			// the setter is private, so the list instance itself is never replaced.
			Securities = new SynchronizedList<Security>();
		}

		/// <summary>
		/// Инструменты группы.
		/// </summary>
		public IList<Security> Securities
		{
			get { return _securities; }
			private set { _securities = value; }
		}
	}
}
