/*
 * Shows commission rules in a property grid as a read-only text cell and edits them in a modal
 * window. The constructor sets the cell's display template and links the default button to
 * OnClick. OnClick fills a CommissionWindow from EditValue and writes the result back only if the
 * window is confirmed.
 */
namespace StockSharp.Xaml.PropertyGrid
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	using Ecng.Serialization;
	using Ecng.Xaml;

	using DevExpress.Xpf.Editors;

	using StockSharp.Algo.Commissions;
	using StockSharp.Xaml.Converters;

	/// <summary>
	/// The cell, allowing to enter the commission rules.
	/// </summary>
	public class CommissionRulesEditor : ButtonEdit
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommissionRulesEditor"/>.
		/// </summary>
		public CommissionRulesEditor()
		{
			var panel = new FrameworkElementFactory(typeof(TextBlock));
			// The text follows EditValue one way, through SelectedItemsCountTextConverter, so any
			// new value assigned in OnClick refreshes the label.
			panel.SetBinding(TextBlock.TextProperty, new Binding
			{
				Source = this,
				Path = new PropertyPath(nameof(EditValue)),
				Converter = new SelectedItemsCountTextConverter(),
				Mode = BindingMode.OneWay
			});
			panel.SetValue(MarginProperty, new Thickness(5, 0, 0, 0));

			var template = new ControlTemplate { VisualTree = panel };
			// Sealing freezes the template before it is assigned below.
			template.Seal();

			IsTextEditable = false;
			EditNonEditableTemplate = template;
			DefaultButtonClick += OnClick;
		}

		private void OnClick(object sender, RoutedEventArgs e)
		{
			// EditValue must hold an IEnumerable<CommissionRule>; a null value fails at the
			// foreach.
			var rules = (IEnumerable<CommissionRule>)EditValue;

			var wnd = new CommissionWindow();

			foreach (var rule in rules)
				wnd.Rules.Add(rule.Clone());

			// On cancel, EditValue keeps its previous value.
			if (!wnd.ShowModal(Application.Current.GetActiveOrMainWindow()))
				return;

			// OfType drops list entries that are not CommissionRule, and the new array replaces
			// EditValue.
			EditValue = wnd.Rules.OfType<CommissionRule>().ToArray();
		}
	}
}
