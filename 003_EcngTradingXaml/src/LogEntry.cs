namespace Ecng.Trading.Xaml
{
	using System;
	using System.Xml.Serialization;
	using System.Runtime.Serialization;

	using Ecng.Serialization;

	using Ecng.Trading.Algo.Strategies;

	/// <summary>
	/// Запись лога.
	/// </summary>
	[Serializable]
	[DataContract]
	public class LogEntry
	{
		/// <summary>
		/// The strategy is left out of binary serialization and, via Ignore, of the Ecng
		/// serializer; after a round trip Strategy is null while time, level and message remain.
		/// </summary>
		[NonSerialized]
		private Strategy _strategy;

		/// <summary>
		/// Стратегия.
		/// </summary>
		[Ignore]
		public Strategy Strategy
		{
			get { return _strategy; }
			set { _strategy = value; }
		}

		/// <summary>
		/// Время.
		/// </summary>
		[DataMember]
		public DateTime Time { get; set; }

		/// <summary>
		/// Уровень ошибки.
		/// </summary>
		[DataMember]
		public StrategyErrorStates ErrorState { get; set; }

		/// <summary>
		/// Сообщение.
		/// </summary>
		[DataMember]
		public string Message { get; set; }
	}
}
