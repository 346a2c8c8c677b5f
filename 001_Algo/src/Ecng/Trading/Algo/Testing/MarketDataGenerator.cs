namespace Ecng.Trading.Algo.Testing
{
	using System;
	using System.Collections.Generic;

	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Генератор данных.
	/// </summary>
	/// <typeparam name="TData">Тип генерируемых данных.</typeparam>
	/// <typeparam name="TSettings">Настройки генератора.</typeparam>
	public abstract class MarketDataGenerator<TData, TSettings>
		where TSettings : MarketDataGeneratorSettings
	{
		/// <summary>
		/// Assigned once in the constructor and never null.
		/// </summary>
		private TSettings _settings;

		/// <summary>
		/// Создать <see cref="MarketDataGenerator{TData,TSettings}"/>.
		/// </summary>
		/// <param name="settings">Настройки генератора.</param>
		protected MarketDataGenerator(TSettings settings)
		{
			// Every generator needs settings, so null is rejected here instead of failing later in
			// Generate.
			if (settings == null)
				throw new ArgumentNullException("settings");

			Settings = settings;
		}

		/// <summary>
		/// Настройки генератора.
		/// </summary>
		public TSettings Settings
		{
			get { return _settings; }
			private set { _settings = value; }
		}

		/// <summary>
		/// Сгенерировать данные.
		/// </summary>
		/// <param name="data">Заполняемые данные.</param>
		/// <param name="security">Инструмент торгов.</param>
		/// <param name="trades">Сделки на рынке.</param>
		public abstract void Generate(TData data, Security security, IEnumerable<Trade> trades);
	}

	/// <summary>
	/// Настройки генератора данных.
	/// </summary>
	public class MarketDataGeneratorSettings
	{
		/// <summary>
		/// Both values are used as upper bounds of a random range, so they should be at least 1.
		/// </summary>
		private int _maxVolume;
		private int _maxPriceStepCount;

		/// <summary>
		/// Создать <see cref="MarketDataGeneratorSettings"/>.
		/// </summary>
		public MarketDataGeneratorSettings()
		{
			// These defaults bound the random volume and price offset of each generated quote.
			MaxVolume = 20;
			MaxPriceStepCount = 10;
		}

		/// <summary>
		/// Максимальный объем для одной котировки. По умолчанию равен 20.
		/// </summary>
		public int MaxVolume
		{
			get { return _maxVolume; }
			set { _maxVolume = value; }
		}

		/// <summary>
		/// Максимальное количество шагов цен для отступа от лучшей котировки. По умолчанию равен 10.
		/// </summary>
		public int MaxPriceStepCount
		{
			get { return _maxPriceStepCount; }
			set { _maxPriceStepCount = value; }
		}
	}
}
