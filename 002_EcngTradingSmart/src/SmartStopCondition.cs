namespace Ecng.Trading.Smart
{
	using System;
	using System.Runtime.Serialization;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Типизированное условие для стоплоссов Smart.
	/// </summary>
	[Serializable]
	[DataContract]
	public class SmartStopCondition : StopCondition
	{
		/// <summary>
		/// Создать <see cref="SmartStopCondition"/>.
		/// </summary>
		public SmartStopCondition()
		{
			// The getters cast the stored object directly, with no default. Both keys are seeded
			// here so that reads on a new instance find a bool and a double.
			IsOneDay = false;
			// This must be the double literal 0.0. A boxed int 0 would make the (double) cast in
			// the StopPrice getter throw.
			StopPrice = 0.0;
		}

		/// <summary>
		/// Завершить срок действия стоп-заявки, если не сработал в течение одного дня.
		/// </summary>
		[DataMember]
		public bool IsOneDay
		{
			get { return (bool)Parameters["IsOneDay"]; }
			set { Parameters["IsOneDay"] = value; }
		}

		/// <summary>
		/// Цена, по которой приходит стоп-заявка.
		/// </summary>
		[DataMember]
		public double StopPrice
		{
			get { return (double)Parameters["StopPrice"]; }
			set { Parameters["StopPrice"] = value; }
		}

		/// <summary>
		/// Создать копию <see cref="SmartStopCondition"/>.
		/// </summary>
		/// <returns>Копия.</returns>
		public override StopCondition Clone()
		{
			// The copy has its own parameters and only these two values. Any other entries in
			// Parameters are not carried over.
			return new SmartStopCondition
			{
				IsOneDay = IsOneDay,
				StopPrice = StopPrice
			};
		}
	}
}
