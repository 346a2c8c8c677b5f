/*
 * Edits a list of IP addresses as a DevExpress button editor that shows only a count text. The
 * ellipsis button opens a modal list window seeded with the current addresses, and accepting it
 * writes a new array back to EditValue. The clear button resets the value to an empty sequence.
 */
namespace StockSharp.Xaml
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;

	using DevExpress.Xpf.Editors;

	using Ecng.Xaml;

	using App.Presentation;

	using StockSharp.Xaml.Converters;
	using StockSharp.Localization;

	/// <summary>
	/// IP-addresses editor.
	/// </summary>
	public class IpListEditor : ButtonEdit
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IpListEditor"/>.
		/// </summary>
		public IpListEditor()
		{
			AllowDefaultButton = false;

			// The read-only display is a TextBlock bound one-way to EditValue through the count
			// converter, so it refreshes whenever the value changes.
			var count = new FrameworkElementFactory(typeof(TextBlock));
			count.SetBinding(TextBlock.TextProperty, new Binding
			{
				Source = this,
				Path = new (nameof(EditValue)),
				Converter = new SelectedItemsCountTextConverter(),
				Mode = BindingMode.OneWay
			});
			count.SetValue(MarginProperty, new Thickness(5, 0, 0, 0));

			var template = new ControlTemplate { VisualTree = count };
			template.Seal();

			IsTextEditable = false;
			EditNonEditableTemplate = template;
			var button = new ButtonInfo
			{
				GlyphKind = GlyphKind.Ellipsis,
				Content = LocalizedStrings.XamlStr607,
			};
			button.Click += ShowFilterDialog;
			Buttons.Add(button);

			this.AddClearButton(Enumerable.Empty<IPAddress>());
		}
		private void ShowFilterDialog(object sender, RoutedEventArgs e)
		{
			// A value that is not an IEnumerable<IPAddress>, including null, opens the window with
			// no selection.
			var window = new IpAddressListWindow
			{
				SelectedItems = ((EditValue as IEnumerable<IPAddress>) ?? Enumerable.Empty<IPAddress>()).ToArray()
			};

			if (!window.ShowModal(this))
				return;

			EditValue = window.SelectedItems?.ToArray() ?? Enumerable.Empty<IPAddress>();
		}
	}
}
