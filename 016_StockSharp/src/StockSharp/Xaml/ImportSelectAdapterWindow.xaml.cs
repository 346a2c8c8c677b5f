namespace StockSharp.Xaml;

/// <summary>
/// Окно выбора торгового шлюза.
/// </summary>
public partial class ImportSelectAdapterWindow
{
/// <summary>
/// Создать <see cref="ImportSelectAdapterWindow"/>.
/// </summary>
public ImportSelectAdapterWindow()
{
InitializeComponent();
}

/// <summary>
/// Доступные адаптеры.
/// </summary>
public IEnumerable<IMessageAdapter> Adapters
{
get => (IEnumerable<IMessageAdapter>)AdapterCombo.ItemsSource;
set => AdapterCombo.ItemsSource = value;
}

/// <summary>
/// Выбранный адаптер.
/// </summary>
public IMessageAdapter SelectedAdapter
{
get => (IMessageAdapter)AdapterCombo.EditValue;
set => AdapterCombo.EditValue = value;
}

private void AdaptersList_EditValueChanged(object sender, EditValueChangedEventArgs e)
{
// OK stays disabled until an adapter is picked or again whenever the choice is cleared.
OkButton.IsEnabled = SelectedAdapter != null;
}
}
