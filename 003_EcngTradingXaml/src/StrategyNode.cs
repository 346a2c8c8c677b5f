/*
 * Mirrors a strategy and its child strategies as a tree of nodes for StrategiesMonitorWindow. The
 * constructor builds a node for each existing child and then subscribes to the children
 * collection's Added, Removed and Cleared events so that the tree follows later changes. Each
 * change runs through the parent window's GuiSync and also adds or removes a log control there.
 * Adding a node to ChildNodes sets its ParentNode through the CollectionChanged handler, and
 * DisposeManaged detaches these handlers.
 */
namespace Ecng.Trading.Xaml
{
	using System;
	using System.Linq;
	using System.Windows.Threading;
	using System.Collections.Specialized;
	using System.Collections.ObjectModel;

	using Ecng.Xaml;
	using Ecng.Common;
	using Ecng.Collections;
	using Ecng.Trading.Algo.Strategies;

	internal class StrategyNode : Disposable
	{
		private readonly StrategiesMonitorWindow _parent;

		public StrategyNode(Strategy strategy, StrategiesMonitorWindow parent)
		{
			if (strategy == null)
				throw new ArgumentNullException("strategy");

			if (parent == null)
				throw new ArgumentNullException("parent");

			Strategy = strategy;
			_parent = parent;
			ChildNodes = new ThreadSafeObservableCollection<StrategyNode>();
			// Subscribed before the first children are added, so those nodes get ParentNode set as
			// well.
			ChildNodes.CollectionChanged += OnChildNodesCollectionChanged;

			// Each child node's constructor repeats this loop for its own children, so the whole
			// subtree is built.
			foreach (var childStrategy in Strategy.ChildStrategies)
            {
                OnChildStrategiesAdded(childStrategy);
            }

			Strategy.ChildStrategies.Added += OnChildStrategiesAdded;
            Strategy.ChildStrategies.Removed += OnChildStrategiesRemoved;
			Strategy.ChildStrategies.Cleared += OnChildStrategiesCleared;
		}

		private void OnChildStrategiesCleared()
		{
			_parent.GuiSync(() =>
			{
                // Log controls are removed while ChildNodes still lists the nodes, before the
                // clear empties it.
                ChildNodes.ForEach(_parent.RemoveLogControl);
				ChildNodes.Clear();
			});
		}

		private void OnChildStrategiesRemoved(Strategy s)
		{
			_parent.GuiSync(() =>
			{
				// First throws InvalidOperationException if no child node holds s.
				var node = ChildNodes.First(n => n.Strategy == s);
				_parent.RemoveLogControl(node);
				ChildNodes.Remove(node);
			});
		}

		private void OnChildStrategiesAdded(Strategy s)
		{
			_parent.GuiSync(() =>
			{
				var node = new StrategyNode(s, _parent);
				_parent.AddLogControl(node);

				ChildNodes.Add(node);
            });
		}

		private void OnChildNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// NewItems is null for removals and for resets such as Clear, so only added nodes are
			// touched, and ParentNode keeps its value after removal.
			if (e.NewItems != null)
			{
				foreach (StrategyNode node in e.NewItems)
					node.ParentNode = this;
			}
		}

		/// <summary>
		/// Соответствующая стратегия.
		/// </summary>
		public Strategy Strategy { get; private set; }

		/// <summary>
		/// Родительский узел.
		/// </summary>
		public StrategyNode ParentNode { get; private set; }

		/// <summary>
		/// Дочерние узлы.
		/// </summary>
		public ObservableCollection<StrategyNode> ChildNodes { get; private set; }

		protected override void DisposeManaged()
		{
			ChildNodes.CollectionChanged -= OnChildNodesCollectionChanged;

			Strategy.ChildStrategies.Added -= OnChildStrategiesAdded;
			Strategy.ChildStrategies.Removed -= OnChildStrategiesRemoved;
			Strategy.ChildStrategies.Cleared -= OnChildStrategiesCleared;

			base.DisposeManaged();
		}
	}
}
