namespace Ecng.Trading.BusinessEntities
{
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>
	/// An entity that carries extra values of a connector.
	/// </summary>
	public interface IExtendableEntity
	{
		IDictionary<object, object> ExtensionInfo { get; set; }
	}

	/// <summary>
	/// Change notification that can be raised from outside.
	/// </summary>
	public interface INotifyPropertyChangedEx : INotifyPropertyChanged
	{
		void NotifyPropertyChanged(string propertyName);
	}

	/// <summary>
	/// The base of the entities: extension values and change notification.
	/// </summary>
	public abstract class TradingEntity : IExtendableEntity, INotifyPropertyChangedEx
	{
		private IDictionary<object, object> _extensionInfo = new Dictionary<object, object>();

		public event PropertyChangedEventHandler PropertyChanged;

		public IDictionary<object, object> ExtensionInfo
		{
			get { return _extensionInfo; }
			set { Set(ref _extensionInfo, value, nameof(ExtensionInfo)); }
		}

		public void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>Stores the value and notifies.</summary>
		protected void Set<T>(ref T field, T value, string propertyName)
		{
			field = value;
			NotifyPropertyChanged(propertyName);
		}

		/// <summary>A copy with its own extension values and no subscribers.</summary>
		protected TradingEntity CloneEntity()
		{
			var clone = (TradingEntity)MemberwiseClone();
			clone.PropertyChanged = null;
			clone._extensionInfo = new Dictionary<object, object>(_extensionInfo);
			return clone;
		}
	}
}
