namespace StockSharp.Xaml;

using Ecng.Serialization;

/// <summary>
/// Ячейка с возможностью редактирования <see cref="ImportSettings"/>.
/// </summary>
public partial class ImportSettingsEditor
{
/// <summary>
/// Создать <see cref="ImportSettingsEditor"/>.
/// </summary>
public ImportSettingsEditor()
{
InitializeComponent();
}

private void SelectImportSettings(object sender, RoutedEventArgs e)
{
var edit = BaseEdit.GetOwnerEdit((DependencyObject)sender);
if (edit is null)
return;

// The window edits a clone, so cancelling leaves the cell's settings untouched.
var settingsWnd = new ImportSettingsWindow
{
Settings = ((ImportSettings)edit.EditValue).Clone()
};

if (!settingsWnd.ShowModal(((DependencyObject)sender)?.GetWindow()))
return;

// Only a confirmed dialog replaces the cell value, with the edited clone.
edit.EditValue = settingsWnd.Settings;
}
}
