// Stand-in for SciChart's CustomAnnotation: a chart annotation holding custom content.
namespace Abt.Controls.SciChart
{
	using System.Windows.Controls;

	/// <summary>
	/// An annotation drawn on the chart with custom content.
	/// </summary>
	public class CustomAnnotation : ContentControl
	{
	}
}
