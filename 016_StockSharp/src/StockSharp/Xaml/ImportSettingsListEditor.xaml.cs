/*
 * A grid cell editor for a list of import settings. It shows a count text instead of editable
 * text, and its edit button opens ImportSettingsListWindow on cloned settings. The value changes
 * only if that window returns true.
 */
namespace StockSharp.Xaml;

using Ecng.Serialization;

using StockSharp.Algo.Import;
using StockSharp.Localization;
using StockSharp.Xaml.Converters;

/// <summary>
/// Ячейка с возможностью редактирования наборов настроек по обработке import-файлов.
/// </summary>
public class ImportSettingsListEditor : ButtonEdit
{
/// <summary>
/// Создать <see cref="ImportSettingsListEditor"/>.
/// </summary>
public ImportSettingsListEditor()
{
base.AllowDefaultButton = false;

var nonEditTemplateTb = new FrameworkElementFactory(typeof(TextBlock));
nonEditTemplateTb.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding
{
Source = this,
Path = new(nameof(EditValue), Array.Empty<object>()),
Converter = new SelectedItemsCountTextConverter(),
Mode = BindingMode.OneWay
});
nonEditTemplateTb.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0)); // смещение

var nonEditTemplate = new ControlTemplate { VisualTree = nonEditTemplateTb };
nonEditTemplate.Seal();

base.IsTextEditable = false;
base.EditNonEditableTemplate = nonEditTemplate;

var editBtn = new ButtonInfo
{
GlyphKind = GlyphKind.Edit,
Content = LocalizedStrings.XamlStr607
};
editBtn.Click += SelectImportSettings;
base.Buttons.Add(editBtn);

// Clearing sets an empty sequence rather than null, which keeps the cast and Select below working.
this.AddClearButton(Enumerable.Empty<ImportSettings>());
}

private void SelectImportSettings(object sender, RoutedEventArgs e)
{
// Clones keep edits made in the window from touching the current value if the window is cancelled.
var wnd = new ImportSettingsListWindow
{
Settings = ((IEnumerable<ImportSettings>)EditValue).Select(s => s.Clone())
};

if (!wnd.ShowModal(this))
return;

// ToArray stores a finished copy, so the value does not stay a query over the window's settings.
EditValue = wnd.Settings.ToArray();
}
}
