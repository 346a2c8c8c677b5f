// Stand-in for DevExpress.Xpf.Grid: a flat data grid (rows are the items of its source, row handle = position; no grouping), its columns and summaries.
namespace DevExpress.Xpf.Grid
{
	using System;
	using System.Collections;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	using DevExpress.Data;
	using DevExpress.Data.Filtering;
	using DevExpress.Utils;
	using DevExpress.XtraGrid;
	using DevExpress.Xpf.Editors.Settings;

	/// <summary>How rows are selected.</summary>
	public enum MultiSelectMode
	{
		/// <summary>One row.</summary>
		None,
		/// <summary>Many rows.</summary>
		Row,
	}

	/// <summary>A summary of a column.</summary>
	public class GridSummaryItem : DependencyObject
	{
		/// <summary>The column.</summary>
		public string FieldName { get; set; }

		/// <summary>The kind of summary.</summary>
		public SummaryItemType SummaryType { get; set; }

		/// <summary>The format of the value.</summary>
		public string DisplayFormat { get; set; }

		/// <summary>Whether it is shown.</summary>
		public bool Visible { get; set; } = true;
	}

	/// <summary>Summaries of a grid.</summary>
	public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem>
	{
	}

	/// <summary>The view that shows a grid's rows.</summary>
	public class GridViewBase
	{
		internal GridViewBase(GridControl grid) => DataControl = grid;

		/// <summary>The grid.</summary>
		public GridControl DataControl { get; }
	}

	/// <summary>A column of a grid.</summary>
	public class GridColumn : DependencyObject
	{
		/// <summary>The bound field.</summary>
		public string FieldName { get; set; }

		/// <summary>The header.</summary>
		public object Header { get; set; }

		/// <summary>How the column sorts.</summary>
		public ColumnSortMode SortMode { get; set; }

		/// <summary>Whether the column sorts.</summary>
		public DefaultBoolean AllowSorting { get; set; }

		/// <summary>Whether cells may be edited.</summary>
		public DefaultBoolean AllowEditing { get; set; }

		/// <summary>The binding of the cells.</summary>
		public BindingBase Binding { get; set; }

		/// <summary>The grouping position, -1 for none.</summary>
		public int GroupIndex { get; set; } = -1;

		/// <summary>The cell editor.</summary>
		public BaseEditSettings EditSettings { get; set; }

		/// <summary>The view of the grid holding the column.</summary>
		public GridViewBase View { get; internal set; }
	}

	/// <summary>Columns of a grid; each added column gets the grid's view.</summary>
	public class GridColumnCollection : ObservableCollection<GridColumn>
	{
		private readonly GridControl _grid;

		internal GridColumnCollection(GridControl grid) => _grid = grid;

		/// <inheritdoc />
		protected override void InsertItem(int index, GridColumn item)
		{
			item.View = _grid.View;
			base.InsertItem(index, item);
		}
	}

	/// <summary>Arguments of <see cref="GridControl.SelectedItemChanged"/>.</summary>
	public class SelectedItemChangedEventArgs : RoutedEventArgs
	{
		/// <summary>Creates the arguments.</summary>
		public SelectedItemChangedEventArgs(object oldItem, object newItem)
		{
			OldItem = oldItem;
			NewItem = newItem;
		}

		/// <summary>The item before.</summary>
		public object OldItem { get; }

		/// <summary>The item after.</summary>
		public object NewItem { get; }
	}

	/// <summary>Handler of <see cref="GridControl.SelectedItemChanged"/>.</summary>
	public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

	/// <summary>Arguments of <see cref="GridControl.SelectionChanged"/>.</summary>
	public class GridSelectionChangedEventArgs : RoutedEventArgs
	{
	}

	/// <summary>Handler of <see cref="GridControl.SelectionChanged"/>.</summary>
	public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

	/// <summary>Arguments of <see cref="GridControl.ItemDoubleClick"/>.</summary>
	public class ItemDoubleClickEventArgs : RoutedEventArgs
	{
		/// <summary>The clicked row.</summary>
		public int RowHandle { get; init; }
	}

	/// <summary>Handler of <see cref="GridControl.ItemDoubleClick"/>.</summary>
	public delegate void ItemDoubleClickEventHandler(object sender, ItemDoubleClickEventArgs e);

	/// <summary>Arguments of events that may refuse a row action.</summary>
	public class RowAllowEventArgs : RoutedEventArgs
	{
		/// <summary>The row.</summary>
		public int RowHandle { get; init; }

		/// <summary>Whether the action goes ahead.</summary>
		public bool Allow { get; set; } = true;
	}

	/// <summary>Handler of <see cref="GridControl.GroupRowExpanding"/>.</summary>
	public delegate void RowAllowEventHandler(object sender, RowAllowEventArgs e);

	/// <summary>Arguments of <see cref="GridControl.CustomSummary"/>.</summary>
	public class CustomSummaryEventArgs : EventArgs
	{
		/// <summary>The summary.</summary>
		public object Item { get; init; }

		/// <summary>Whether it is a group summary.</summary>
		public bool IsGroupSummary { get; init; }

		/// <summary>The current row's item.</summary>
		public object Row { get; init; }

		/// <summary>The stage.</summary>
		public CustomSummaryProcess SummaryProcess { get; init; }

		/// <summary>The value being computed.</summary>
		public object TotalValue { get; set; }
	}

	/// <summary>Handler of <see cref="GridControl.CustomSummary"/>.</summary>
	public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

	/// <summary>A data grid over the items of its source.</summary>
	public class GridControl : Control
	{
		private object _selectedItem;

		/// <summary>Creates the grid.</summary>
		public GridControl()
		{
			View = new GridViewBase(this);
			Columns = new GridColumnCollection(this);
		}

		/// <summary>The view.</summary>
		public GridViewBase View { get; }

		/// <summary>The items shown as rows.</summary>
		public object ItemsSource { get; set; }

		/// <summary>The focused item.</summary>
		public object SelectedItem
		{
			get => _selectedItem;
			set
			{
				var old = _selectedItem;
				_selectedItem = value;

				if (!Equals(old, value))
					SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(old, value));
			}
		}

		/// <summary>The selected items.</summary>
		public IList SelectedItems { get; } = new ObservableCollection<object>();

		/// <summary>The columns.</summary>
		public GridColumnCollection Columns { get; }

		/// <summary>The summaries under the grid.</summary>
		public GridSummaryItemCollection TotalSummary { get; } = new();

		/// <summary>The summaries of groups.</summary>
		public GridSummaryItemCollection GroupSummary { get; } = new();

		/// <summary>The filter.</summary>
		public CriteriaOperator FilterCriteria { get; set; }

		/// <summary>How rows are selected.</summary>
		public MultiSelectMode SelectionMode { get; set; }

		private object[] Rows => (ItemsSource as IEnumerable)?.Cast<object>().ToArray() ?? Array.Empty<object>();

		/// <summary>The number of rows.</summary>
		public int VisibleRowCount => Rows.Length;

		/// <summary>Raised when the focused item changes.</summary>
		public event SelectedItemChangedEventHandler SelectedItemChanged;

		/// <summary>Raised when the selection changes.</summary>
		public event GridSelectionChangedEventHandler SelectionChanged;

		/// <summary>Raised on a double click on a row.</summary>
		public event ItemDoubleClickEventHandler ItemDoubleClick;

		/// <summary>Raised before a group row opens.</summary>
		public event RowAllowEventHandler GroupRowExpanding;

		/// <summary>Raised to compute custom summaries.</summary>
		public event CustomSummaryEventHandler CustomSummary;

		/// <summary>The handles of the selected rows.</summary>
		public int[] GetSelectedRowHandles()
		{
			var rows = Rows.ToList();
			return SelectedItems.Cast<object>().Select(item => rows.IndexOf(item)).Where(i => i >= 0).ToArray();
		}

		/// <summary>The number of rows in the group row (none: rows are not grouped).</summary>
		public int GetChildRowCount(int rowHandle) => 0;

		/// <summary>The handle of a row in the group row (none: rows are not grouped).</summary>
		public int GetChildRowHandle(int rowHandle, int childIndex) => int.MinValue;

		/// <summary>The item of the row, or null.</summary>
		public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < Rows.Length ? Rows[rowHandle] : null;

		/// <summary>The handle of the row at the visible position.</summary>
		public int GetRowHandleByVisibleIndex(int visibleIndex) => visibleIndex;

		/// <summary>Whether the handle is a group row's.</summary>
		public bool IsGroupRowHandle(int rowHandle) => rowHandle < 0 && rowHandle != int.MinValue;

		/// <summary>Opens a group row.</summary>
		public void ExpandGroupRow(int rowHandle)
		{
			GroupRowExpanding?.Invoke(this, new RowAllowEventArgs { RowHandle = rowHandle });
		}

		/// <summary>Closes a group row.</summary>
		public void CollapseGroupRow(int rowHandle)
		{
		}

		/// <summary>Recomputes the rows.</summary>
		public void RefreshData() => SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());

		/// <summary>The value of a total summary: the row count, or the custom value.</summary>
		public object GetTotalSummaryValue(GridSummaryItem item)
		{
			if (item.SummaryType == SummaryItemType.Count)
				return Rows.Length;

			var args = new CustomSummaryEventArgs { Item = item, SummaryProcess = CustomSummaryProcess.Start };
			CustomSummary?.Invoke(this, args);

			foreach (var row in Rows)
			{
				args = new CustomSummaryEventArgs { Item = item, Row = row, SummaryProcess = CustomSummaryProcess.Calculate, TotalValue = args.TotalValue };
				CustomSummary?.Invoke(this, args);
			}

			args = new CustomSummaryEventArgs { Item = item, SummaryProcess = CustomSummaryProcess.Finalize, TotalValue = args.TotalValue };
			CustomSummary?.Invoke(this, args);
			return args.TotalValue;
		}
	}
}

namespace DevExpress.Xpf.PropertyGrid
{
	using System;
	using System.Windows.Controls;

	using DevExpress.Data.Filtering;

	/// <summary>How the filter shows rows.</summary>
	[Flags]
	public enum PropertyGridFilterMode
	{
		/// <summary>Matches are highlighted.</summary>
		Highlight = 1,
		/// <summary>Filtering is quick.</summary>
		Fast = 2,
		/// <summary>Nodes open to matches.</summary>
		ExpandCollapseNodes = 4,
	}

	/// <summary>A row of a property grid.</summary>
	public class RowData
	{
		/// <summary>The path of the property, dot separated.</summary>
		public string FullPath { get; init; }
	}

	/// <summary>Arguments of <see cref="PropertyGridControl.CustomExpand"/>.</summary>
	public class CustomExpandEventArgs : EventArgs
	{
		/// <summary>Whether the grid is being filled.</summary>
		public bool IsInitializing { get; init; }

		/// <summary>The row.</summary>
		public RowData Row { get; init; }

		/// <summary>Whether the row opens.</summary>
		public bool IsExpanded { get; set; }
	}

	/// <summary>Handler of <see cref="PropertyGridControl.CustomExpand"/>.</summary>
	public delegate void CustomExpandEventHandler(object sender, CustomExpandEventArgs e);

	/// <summary>A grid of an object's properties.</summary>
	public class PropertyGridControl : Control
	{
		/// <summary>The object shown.</summary>
		public object SelectedObject { get; set; }

		/// <summary>The filter of the rows.</summary>
		public CriteriaOperator FilterCriteria { get; set; }

		/// <summary>How the filter shows rows.</summary>
		public PropertyGridFilterMode FilterMode { get; set; }

		/// <summary>Raised to decide whether a row opens.</summary>
		public event CustomExpandEventHandler CustomExpand;
	}
}

namespace DevExpress.Xpf.Utils.Themes
{
	using System;
	using System.Reflection;
	using System.Windows.Markup;

	/// <summary>A theme resource key naming a resource of an assembly.</summary>
	public abstract class ThemeKeyExtensionBase<T> : MarkupExtension
	{
		/// <summary>The resource.</summary>
		public T ResourceKey { get; set; }

		/// <summary>A type of the assembly that holds the resource.</summary>
		public Type TypeInTargetAssembly { get; set; }

		/// <summary>The assembly that holds the resource.</summary>
		public virtual Assembly Assembly => TypeInTargetAssembly?.Assembly;

		/// <inheritdoc />
		public override object ProvideValue(IServiceProvider serviceProvider) => this;

		/// <inheritdoc />
		public override bool Equals(object obj) => obj is ThemeKeyExtensionBase<T> k && GetType() == k.GetType() && Equals(ResourceKey, k.ResourceKey) && Assembly == k.Assembly;

		/// <inheritdoc />
		public override int GetHashCode() => (ResourceKey?.GetHashCode() ?? 0) ^ (Assembly?.GetHashCode() ?? 0);
	}

	/// <summary>Theme resources of text editors.</summary>
	public enum TextEditThemeKeys
	{
		/// <summary>The editor's template.</summary>
		Template,
	}
}
