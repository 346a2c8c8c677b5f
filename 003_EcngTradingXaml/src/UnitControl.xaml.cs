namespace Ecng.Trading.Xaml
{
	using System;
	using System.Windows.Controls;

	using Ecng.Common;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Контрол для выбора объема позиции <see cref="Unit"/>.
	/// </summary>
	public partial class UnitControl : UserControl
	{
		/// <summary>
		/// Создать <see cref="UnitControl"/>.
		/// </summary>
		public UnitControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Объем в виде <see cref="Unit"/>.
		/// </summary>
		public Unit Unit
		{
			// Parsed from the text on every read, so the result depends on the current Security
			// and nothing is cached.
			get { return _unitText.Text.ToUnit(Security); }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				_unitText.Text = value.ToString();
			}
		}

		/// <summary>
		/// Инструмент для вычисления абсолютного объема позиции <see cref="Security"/>.
		/// </summary>
		public Security Security { get; set; }

		/// <summary>
		/// Можно ли изменять объем вручную.
		/// </summary>
		public bool IsUnitEnabled
		{
			get { return !_unitText.IsReadOnly; }
			set { _unitText.IsReadOnly = !value; }
		}

		private EventHandler<EventArgs> _unitChanged;

		/// <summary>
		/// Событие изменения объема позиции.
		/// </summary>
		public event EventHandler<EventArgs> UnitChanged
		{
			add { _unitChanged += value; }
			remove { _unitChanged -= value; }
		}

		private void unitText_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Fires on every text edit, including text assigned through the Unit setter.
			_unitChanged.SafeInvoke(this, EventArgs.Empty);
		}
	}
}
