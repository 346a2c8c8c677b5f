/*
 * Defines an attached integer property, PointCount, that defaults to zero, and whenever its value
 * changes on a grid column the column's grid reloads its data.
 */
namespace App.Presentation
{
	using System.Windows;

	using Ecng.ComponentModel;

	using DevExpress.Xpf.Grid;

	using StockSharp.Algo.Testing;

	static class DataErrorColumn
	{
		public static readonly DependencyProperty PointCountProperty = DependencyProperty.RegisterAttached("PointCount", typeof(int), typeof(DataErrorColumn), new PropertyMetadata(0, OnPointCountChanged));

		public static int GetPointCount(DependencyObject view)
		{
			return (int)view.GetValue(PointCountProperty);
		}

		public static void SetPointCount(DependencyObject view, int value)
		{
			view.SetValue(PointCountProperty, value);
		}

		/// <summary>
		/// Targets that are not a GridColumn, or that have no view yet, are ignored.
		/// </summary>
		private static void OnPointCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as GridColumn)?.View?.DataControl.RefreshData();
		}
	}
}
