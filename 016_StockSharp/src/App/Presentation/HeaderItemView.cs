/*
 * Code-behind that loads the XAML layout of a DevExpress header item control.
 */
namespace App.Presentation
{
	using DevExpress.Xpf.Core;

	sealed partial class HeaderItemView : HeaderItemControl
	{
		public HeaderItemView()
		{
			InitializeComponent();
		}
	}
}
