// Stand-in for the maker's Ecng.ComponentModel library: change notification, display names and item sources for editors.
namespace Ecng.ComponentModel
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Linq;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// An object that tells of its property changes.
	/// </summary>
	public abstract class NotifiableObject : INotifyPropertyChanged
	{
		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Tells that the property changed.</summary>
		protected void NotifyChanged([CallerMemberName] string propertyName = null)
			=> PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// An item of an editor's list.
	/// </summary>
	public interface IItemsSourceItem
	{
		/// <summary>The shown name.</summary>
		string DisplayName { get; }

		/// <summary>The description.</summary>
		string Description { get; }

		/// <summary>The value.</summary>
		object Value { get; }
	}

	/// <summary>
	/// The values an editor offers.
	/// </summary>
	public abstract class ItemsSourceBase<T>
	{
		/// <summary>The values.</summary>
		public IEnumerable<T> Values => GetValues();

		/// <summary>Makes the values.</summary>
		protected abstract IEnumerable<T> GetValues();
	}

	/// <summary>
	/// Names the type that gives a property's values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
	public class ItemsSourceAttribute : Attribute
	{
		/// <summary>Creates the attribute.</summary>
		public ItemsSourceAttribute(Type type) => Type = type ?? throw new ArgumentNullException(nameof(type));

		/// <summary>The type that gives the values.</summary>
		public Type Type { get; }
	}

	/// <summary>
	/// Helpers of component metadata.
	/// </summary>
	public static class Extensions
	{
		/// <summary>The display name of the enum value (its Display or DisplayName attribute, else its name).</summary>
		public static string GetDisplayName(this Enum value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			var field = value.GetType().GetField(value.ToString());
			var display = field?.GetCustomAttributes(typeof(DisplayAttribute), false).OfType<DisplayAttribute>().FirstOrDefault();

			if (display != null)
				return display.GetName();

			var name = field?.GetCustomAttributes(typeof(DisplayNameAttribute), false).OfType<DisplayNameAttribute>().FirstOrDefault();
			return name?.DisplayName ?? value.ToString();
		}
	}
}
