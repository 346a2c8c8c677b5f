// Stand-in for the maker's Ecng.Serialization library: a named-value settings bag.
namespace Ecng.Serialization
{
	using System;
	using System.Collections.Generic;

	using Ecng.Common;

	/// <summary>
	/// Named settings values.
	/// </summary>
	public class SettingsStorage : Dictionary<string, object>
	{
		/// <summary>
		/// Read a value, converted to <typeparamref name="T"/>; the default when absent.
		/// </summary>
		public T GetValue<T>(string name, T defaultValue = default)
		{
			return TryGetValue(name, out var value) && value != null ? value.To<T>() : defaultValue;
		}

		/// <summary>
		/// Write a value.
		/// </summary>
		public SettingsStorage SetValue(string name, object value)
		{
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			this[name] = value;
			return this;
		}
	}
}
