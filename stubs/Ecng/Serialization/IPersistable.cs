// Stand-in for the maker's Ecng.Serialization library: objects that save into and load from settings.
namespace Ecng.Serialization
{
	using System;

	/// <summary>
	/// An object that saves into and loads from settings.
	/// </summary>
	public interface IPersistable
	{
		/// <summary>Loads from the settings.</summary>
		void Load(SettingsStorage storage);

		/// <summary>Saves into the settings.</summary>
		void Save(SettingsStorage storage);
	}

	/// <summary>
	/// Helpers of <see cref="IPersistable"/>.
	/// </summary>
	public static class PersistableHelper
	{
		/// <summary>The settings of the object.</summary>
		public static SettingsStorage Save(this IPersistable persistable)
		{
			if (persistable == null)
				throw new ArgumentNullException(nameof(persistable));

			var storage = new SettingsStorage();
			persistable.Save(storage);
			return storage;
		}

		/// <summary>A new object of the same type loaded from the object's settings.</summary>
		public static T Clone<T>(this T obj)
			where T : IPersistable
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));

			var clone = (T)Activator.CreateInstance(obj.GetType());
			clone.Load(obj.Save());
			return clone;
		}
	}
}
