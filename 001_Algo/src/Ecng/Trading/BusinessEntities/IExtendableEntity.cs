namespace Ecng.Trading.BusinessEntities
{
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>
	/// Сущность, хранящая дополнительные значения подключения.
	/// </summary>
	public interface IExtendableEntity
	{
		/// <summary>
		/// Дополнительные значения.
		/// </summary>
		IDictionary<object, object> ExtensionInfo { get; set; }
	}

	/// <summary>
	/// Оповещение об изменении, которое можно вызвать извне.
	/// </summary>
	public interface INotifyPropertyChangedEx : INotifyPropertyChanged
	{
		/// <summary>
		/// Вызвать событие изменения свойства.
		/// </summary>
		void NotifyPropertyChanged(string propertyName);
	}

	/// <summary>
	/// Базовый класс сущностей: дополнительные значения и оповещение об изменениях.
	/// </summary>
	public abstract class TradingEntity : IExtendableEntity, INotifyPropertyChangedEx
	{
		private IDictionary<object, object> _extensionInfo = new Dictionary<object, object>();

		/// <summary>
		/// Событие изменения свойства.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Дополнительные значения.
		/// </summary>
		public IDictionary<object, object> ExtensionInfo
		{
			get { return _extensionInfo; }
			set { Set(ref _extensionInfo, value, nameof(ExtensionInfo)); }
		}

		/// <summary>
		/// Вызвать событие <see cref="PropertyChanged"/>.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Сохранить значение и оповестить об изменении.
		/// </summary>
		protected void Set<T>(ref T field, T value, string propertyName)
		{
			field = value;
			NotifyPropertyChanged(propertyName);
		}

		/// <summary>
		/// Копия со своими дополнительными значениями и без подписчиков.
		/// </summary>
		protected TradingEntity CloneEntity()
		{
			var clone = (TradingEntity)MemberwiseClone();
			clone.PropertyChanged = null;
			clone._extensionInfo = new Dictionary<object, object>(_extensionInfo);
			return clone;
		}
	}
}
