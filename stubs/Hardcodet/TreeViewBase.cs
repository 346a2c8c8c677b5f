// Stand-in for Hardcodet's WPF generic tree view (Hardcodet.Wpf.GenericTreeView): a tree of typed items and its selection event.
namespace Hardcodet.Wpf.GenericTreeView
{
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// The selection change of a tree of <typeparamref name="T"/>.
	/// </summary>
	public class RoutedTreeItemEventArgs<T> : RoutedEventArgs
	{
		public RoutedTreeItemEventArgs(T newItem, T oldItem)
		{
			NewItem = newItem;
			OldItem = oldItem;
		}

		/// <summary>The item selected now.</summary>
		public T NewItem { get; }

		/// <summary>The item selected before.</summary>
		public T OldItem { get; }
	}

	/// <summary>
	/// Handles a selection change of a tree of <typeparamref name="T"/>.
	/// </summary>
	public delegate void RoutedTreeItemEventHandler<T>(object sender, RoutedTreeItemEventArgs<T> e);

	/// <summary>
	/// A tree view that shows items and, below each, the child items the subclass names.
	/// </summary>
	public abstract class TreeViewBase<T> : UserControl
		where T : class
	{
		private readonly TreeView _tree = new();
		private readonly List<INotifyCollectionChanged> _observed = new();
		private ICollection<T> _items;

		protected TreeViewBase()
		{
			Content = _tree;
			_tree.SelectedItemChanged += (s, e) => SelectedItemChanged?.Invoke(this, new RoutedTreeItemEventArgs<T>(Item(e.NewValue), Item(e.OldValue)));
		}

		/// <summary>Raised when another item is selected.</summary>
		public event RoutedTreeItemEventHandler<T> SelectedItemChanged;

		/// <summary>Whether the tree is rebuilt when a child collection changes.</summary>
		public bool ObserveChildItems { get; set; }

		/// <summary>The top items.</summary>
		public ICollection<T> Items
		{
			get => _items;
			set
			{
				_items = value;
				Refresh();
			}
		}

		/// <summary>The children of an item.</summary>
		protected abstract ICollection<T> GetChildItems(T parent);

		/// <summary>What the tree shows for an item.</summary>
		protected virtual object GetHeader(T item) => item;

		/// <summary>Rebuilds the tree from the items.</summary>
		public void Refresh()
		{
			foreach (var collection in _observed)
				collection.CollectionChanged -= OnChildItemsChanged;

			_observed.Clear();
			_tree.Items.Clear();

			foreach (var item in _items ?? Enumerable.Empty<T>())
				_tree.Items.Add(CreateNode(item));
		}

		private TreeViewItem CreateNode(T item)
		{
			var node = new TreeViewItem { Header = GetHeader(item), Tag = item, IsExpanded = true };
			var children = GetChildItems(item);

			if (ObserveChildItems && children is INotifyCollectionChanged observable)
			{
				observable.CollectionChanged += OnChildItemsChanged;
				_observed.Add(observable);
			}

			foreach (var child in children ?? Enumerable.Empty<T>())
				node.Items.Add(CreateNode(child));

			return node;
		}

		private void OnChildItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Dispatcher.BeginInvoke(Refresh);

		private static T Item(object node) => (node as TreeViewItem)?.Tag as T;
	}
}
