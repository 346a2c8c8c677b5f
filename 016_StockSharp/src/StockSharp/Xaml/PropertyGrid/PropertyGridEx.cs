namespace StockSharp.Xaml.PropertyGrid
{
	/// <summary>
	/// The property grid of the dialogs.
	/// </summary>
	public class PropertyGridEx : DevExpress.Xpf.PropertyGrid.PropertyGridControl
	{
	}
}
