// Stand-in for DevExpress.Xpf.Editors and its Settings, Validation.Native and Helpers namespaces: the editors and editor settings the project calls.
namespace DevExpress.Xpf.Editors
{
	using System;
	using System.Collections;
	using System.Collections.ObjectModel;
	using System.Globalization;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;

	using DevExpress.Data.Mask;
	using DevExpress.Xpf.Editors.Settings;

	/// <summary>An editor.</summary>
	public interface IBaseEdit
	{
		/// <summary>The edited value.</summary>
		object EditValue { get; set; }
	}

	/// <summary>How an editor is hosted.</summary>
	public enum EditMode
	{
		/// <summary>On its own.</summary>
		Standalone,
		/// <summary>Inside a grid cell.</summary>
		InplaceActive,
	}

	/// <summary>Glyphs of editor buttons.</summary>
	public enum GlyphKind
	{
		/// <summary>Three dots.</summary>
		Ellipsis,
		/// <summary>A pencil.</summary>
		Edit,
	}

	/// <summary>What a progress bar shows as text.</summary>
	public enum ContentDisplayMode
	{
		/// <summary>Nothing.</summary>
		None,
		/// <summary>The value.</summary>
		Value,
	}

	/// <summary>Arguments of <see cref="BaseEdit.EditValueChanged"/>.</summary>
	public class EditValueChangedEventArgs : RoutedEventArgs
	{
		/// <summary>Creates the arguments.</summary>
		public EditValueChangedEventArgs(object oldValue, object newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		/// <summary>The value before.</summary>
		public object OldValue { get; }

		/// <summary>The value after.</summary>
		public object NewValue { get; }
	}

	/// <summary>Handler of <see cref="BaseEdit.EditValueChanged"/>.</summary>
	public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

	/// <summary>View information given to settings when they are applied.</summary>
	public class EmptyDefaultEditorViewInfo
	{
		/// <summary>The one instance.</summary>
		public static readonly EmptyDefaultEditorViewInfo Instance = new();
	}

	/// <summary>Base of the editors: a value, its settings and how it is hosted.</summary>
	public class BaseEdit : Control, IBaseEdit
	{
		/// <summary>The property behind <see cref="EditValue"/>.</summary>
		public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(BaseEdit),
			new PropertyMetadata(null, (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));

		private static readonly DependencyProperty _ownerEditProperty = DependencyProperty.RegisterAttached("OwnerEdit", typeof(BaseEdit), typeof(BaseEdit),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Creates the editor.</summary>
		public BaseEdit()
		{
			SetValue(_ownerEditProperty, this);
			Loaded += (s, e) => OnLoadedInternal();
		}

		/// <summary>The edited value.</summary>
		public object EditValue
		{
			get => GetValue(EditValueProperty);
			set => SetValue(EditValueProperty, value);
		}

		/// <summary>Whether a null value may be typed.</summary>
		public bool AllowNullInput { get; set; }

		private BaseEditSettings _settings;

		/// <summary>The settings of the editor, made on first use.</summary>
		public BaseEditSettings Settings
		{
			get => _settings ??= CreateEditorSettings();
			set => _settings = value;
		}

		/// <summary>How the editor is hosted.</summary>
		public EditMode EditMode { get; set; }

		/// <summary>Raised when <see cref="EditValue"/> changes.</summary>
		public event EditValueChangedEventHandler EditValueChanged;

		/// <summary>The editor the element sits in, or null.</summary>
		public static BaseEdit GetOwnerEdit(DependencyObject d) => (BaseEdit)d?.GetValue(_ownerEditProperty);

		/// <summary>Makes the settings of this editor.</summary>
		protected virtual BaseEditSettings CreateEditorSettings() => new BaseEditSettings();

		/// <summary>Called when the editor is loaded.</summary>
		protected virtual void OnLoadedInternal()
		{
		}

		/// <summary>Called when the value changes.</summary>
		protected virtual void OnEditValueChanged(object oldValue, object newValue) => EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
	}

	/// <summary>An editor used inside grid cells.</summary>
	public class InplaceBaseEdit : BaseEdit
	{
	}

	/// <summary>A text editor with an input mask.</summary>
	public class TextEdit : BaseEdit
	{
		/// <summary>The input mask.</summary>
		public string Mask { get; set; }

		/// <summary>The culture of the mask.</summary>
		public CultureInfo MaskCulture { get; set; }
	}

	/// <summary>A button of a <see cref="ButtonEdit"/>.</summary>
	public class ButtonInfo : FrameworkContentElement
	{
		/// <summary>The glyph.</summary>
		public GlyphKind GlyphKind { get; set; }

		/// <summary>The content.</summary>
		public object Content { get; set; }

		/// <summary>Raised when the button is clicked.</summary>
		public event RoutedEventHandler Click;
	}

	/// <summary>The buttons of an editor.</summary>
	public class ButtonInfoCollection : ObservableCollection<ButtonInfo>
	{
	}

	/// <summary>A text editor with buttons.</summary>
	public class ButtonEdit : TextEdit
	{
		/// <summary>Whether the default button is shown.</summary>
		public bool AllowDefaultButton { get; set; } = true;

		/// <summary>Whether text may be typed.</summary>
		public bool IsTextEditable { get; set; } = true;

		/// <summary>The template shown when the text cannot be typed.</summary>
		public ControlTemplate EditNonEditableTemplate { get; set; }

		/// <summary>The buttons.</summary>
		public ButtonInfoCollection Buttons { get; } = new();

		/// <summary>Raised when the default button is clicked.</summary>
		public event RoutedEventHandler DefaultButtonClick;
	}

	/// <summary>A drop-down list editor; its value is the selected item.</summary>
	public class ComboBoxEdit : ButtonEdit
	{
		private IEnumerable _itemsSource;

		/// <summary>The items.</summary>
		public IEnumerable ItemsSource
		{
			get => _itemsSource;
			set
			{
				_itemsSource = value;

				if (SelectedIndex < 0)
					EditValue = null;
			}
		}

		/// <summary>The member shown for each item.</summary>
		public string DisplayMember { get; set; }

		/// <summary>The selected item.</summary>
		public object SelectedItem
		{
			get => EditValue;
			set => EditValue = value;
		}

		/// <summary>The position of the selected item, -1 for none.</summary>
		public int SelectedIndex
		{
			get => ItemsSource?.Cast<object>().ToList().IndexOf(EditValue) ?? -1;
			set => EditValue = value < 0 ? null : ItemsSource?.Cast<object>().ElementAtOrDefault(value);
		}
	}

	/// <summary>Settings of a progress bar's look.</summary>
	public class ProgressBarStyleSettings
	{
	}

	/// <summary>A progress bar; its value stays within its limits.</summary>
	public class ProgressBarEdit : BaseEdit
	{
		private double _value;

		/// <summary>The look.</summary>
		public ProgressBarStyleSettings StyleSettings { get; set; }

		/// <summary>The lower limit.</summary>
		public double Minimum { get; set; }

		/// <summary>The upper limit.</summary>
		public double Maximum { get; set; } = 100;

		/// <summary>The value, clamped to the limits.</summary>
		public double Value
		{
			get => _value;
			set
			{
				_value = Math.Min(Maximum, Math.Max(Minimum, value));
				EditValue = _value;
			}
		}

		/// <summary>Whether the text shows a percentage.</summary>
		public bool IsPercent { get; set; }

		/// <summary>The format of the text.</summary>
		public string DisplayFormatString { get; set; }

		/// <summary>What the text shows.</summary>
		public ContentDisplayMode ContentDisplayMode { get; set; }
	}

	/// <summary>A mask manager for text masks.</summary>
	public class TextEditMaskManager : MaskManager
	{
		/// <summary>Creates the manager.</summary>
		public TextEditMaskManager(string mask, CultureInfo culture, bool allowNull)
		{
			Mask = mask;
			Culture = culture;
			AllowNull = allowNull;
		}

		/// <summary>The mask.</summary>
		public string Mask { get; }

		/// <summary>The culture.</summary>
		public CultureInfo Culture { get; }

		/// <summary>Whether null is allowed.</summary>
		public bool AllowNull { get; }
	}

	/// <summary>Mask settings of a text editor.</summary>
	public class TextInputMaskSettings
	{
		/// <summary>Creates the settings for the editor.</summary>
		public TextInputMaskSettings(TextEdit edit) => OwnerEdit = edit;

		/// <summary>The editor.</summary>
		public BaseEdit OwnerEdit { get; }

		/// <summary>The mask manager of the editor.</summary>
		public MaskManager MaskManager => CreateDefaultMaskManager();

		/// <summary>Makes the mask manager.</summary>
		protected virtual MaskManager CreateDefaultMaskManager() => null;
	}
}

namespace DevExpress.Xpf.Editors.Settings
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows;

	/// <summary>Settings that an editor takes when they are applied to it.</summary>
	public class BaseEditSettings : DependencyObject
	{
		/// <summary>The editor the settings were applied to.</summary>
		public IBaseEdit Editor { get; private set; }

		/// <summary>Applies the settings to the editor.</summary>
		public void ApplyToEdit(IBaseEdit edit, bool assignEditorSettings, EmptyDefaultEditorViewInfo defaultViewInfo)
		{
			if (edit == null)
				throw new ArgumentNullException(nameof(edit));

			AssignToEditCore(edit);
		}

		/// <summary>Ties the settings to the editor.</summary>
		protected virtual void AssignToEditCore(IBaseEdit edit) => Editor = edit;
	}

	/// <summary>Settings of a check box cell.</summary>
	public class CheckEditSettings : BaseEditSettings
	{
	}

	/// <summary>Settings of an editor with buttons.</summary>
	public class ButtonEditSettings : BaseEditSettings
	{
		/// <summary>The buttons.</summary>
		public ButtonInfoCollection Buttons { get; } = new();

		/// <inheritdoc />
		protected override void AssignToEditCore(IBaseEdit edit)
		{
			base.AssignToEditCore(edit);

			if (edit is ButtonEdit be)
				foreach (var button in Buttons)
					if (!be.Buttons.Contains(button))
						be.Buttons.Add(button);
		}
	}

	/// <summary>Settings of a drop-down list editor.</summary>
	public class ComboBoxEditSettings : ButtonEditSettings
	{
		/// <summary>The items.</summary>
		public IEnumerable ItemsSource { get; set; }

		/// <summary>Whether typing completes an item.</summary>
		public bool AutoComplete { get; set; }

		/// <summary>Whether the list opens on typing.</summary>
		public bool ImmediatePopup { get; set; }

		/// <summary>Whether typing filters the list.</summary>
		public bool IncrementalFiltering { get; set; }

		/// <summary>Extra buttons.</summary>
		public IEnumerable ButtonsSource { get; set; }

		/// <inheritdoc />
		protected override void AssignToEditCore(IBaseEdit edit)
		{
			base.AssignToEditCore(edit);

			if (edit is ComboBoxEdit cb && ItemsSource != null)
				cb.ItemsSource = ItemsSource;
		}
	}

	/// <summary>The registry of editors per value type.</summary>
	public class EditorSettingsProvider
	{
		private readonly Dictionary<Type, (Type settings, Func<bool, IBaseEdit> edit, Func<BaseEditSettings> create)> _editors = new();

		/// <summary>The registry.</summary>
		public static EditorSettingsProvider Default { get; } = new();

		/// <summary>Registers the editor and settings makers of an editor type.</summary>
		public void RegisterUserEditor2(Type editType, Type editSettingsType, Func<bool, IBaseEdit> createEditor, Func<BaseEditSettings> createEditorSettings)
			=> _editors[editType] = (editSettingsType, createEditor, createEditorSettings);

		/// <summary>Makes the settings registered for the editor type, or null.</summary>
		public BaseEditSettings CreateEditorSettings(Type editType) => _editors.TryGetValue(editType, out var e) ? e.create() : null;
	}
}

namespace DevExpress.Xpf.Editors.Validation.Native
{
	/// <summary>What updated the editor.</summary>
	public enum UpdateEditorSource
	{
		/// <summary>Its value was set.</summary>
		ValueChanging,
		/// <summary>Text was typed.</summary>
		TextInput,
	}

	/// <summary>Base of editor validators that convert the value.</summary>
	public class StrategyValidatorBase
	{
		/// <summary>Creates the validator of the editor.</summary>
		public StrategyValidatorBase(BaseEdit editor) => Editor = editor;

		/// <summary>The editor.</summary>
		public BaseEdit Editor { get; }

		/// <summary>Converts the value; the base passes it on.</summary>
		public virtual object ProcessConversion(object value, UpdateEditorSource updateSource) => value;
	}
}

namespace DevExpress.Xpf.Editors.Helpers
{
	/// <summary>Holds the namespace the project imports; nothing in it is called.</summary>
	public static class EditorHelpers
	{
	}
}
