namespace StockSharp.Algo.Storages
{
	using Ecng.Serialization;

	/// <summary>
	/// The interface to get/save settings.
	/// </summary>
	public interface IPersistable
	{
		/// <summary>
		/// To load settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		void Load(SettingsStorage storage);

		/// <summary>
		/// To save settings.
		/// </summary>
		/// <param name="storage">Settings storage.</param>
		void Save(SettingsStorage storage);
	}
}
