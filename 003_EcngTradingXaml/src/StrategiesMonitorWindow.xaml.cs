/*
 * Shows a tree with a fixed root node and one child node per strategy of the assigned manager, and
 * keeps one log control per node so that only the selected node's log is visible. Setting
 * StrategyManager moves the registration event handlers from the old manager to the new one,
 * clears the children and adds a node for each current strategy. Register and unregister events
 * are handled on the GUI thread. AddLogControl and RemoveLogControl keep _logInfo, the grid's
 * children and the root logger's strategy list in step.
 */
namespace Ecng.Trading.Xaml
{
	using System;
	using System.Windows;

	using Ecng.Collections;
	using Ecng.Trading.Algo.Logging;
	using Ecng.Trading.Algo.Strategies;
	using Hardcodet.Wpf.GenericTreeView;
	using Ecng.Common;
	using Ecng.Xaml;
	using System.Collections.Generic;
	using System.Linq;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Окно для наблюдения за работой стратегий.
	/// </summary>
	public partial class StrategiesMonitorWindow
	{
		private sealed class NodeLogInfo
		{
			public NodeLogInfo(LogControl ctrl, StrategyLogger logger)
			{
				if (ctrl == null)
					throw new ArgumentNullException("ctrl");

				if (logger == null)
					throw new ArgumentNullException("logger");

				Ctrl = ctrl;
				Logger = logger;
			}

			public LogControl Ctrl { get; private set; }
			public StrategyLogger Logger { get; private set; }
		}

		/// <summary>
		/// Gives the root node a strategy object of its own, whose processing ends at once.
		/// </summary>
		private sealed class RootStrategy : Strategy
		{
			protected override StrategyProcessResults OnProcess()
			{
				return StrategyProcessResults.End;
			}
		}

		private readonly StrategyLogger _rootLogger;
		private readonly StrategyNode _rootNode;
		private StrategyManager _strategyManager;
		/// <summary>
		/// Holds every node, including the root, with its log control and logger; RemoveLogControl
		/// indexes it directly, so a node must have been added first.
		/// </summary>
		private readonly Dictionary<StrategyNode, NodeLogInfo> _logInfo = new Dictionary<StrategyNode, NodeLogInfo>();

		/// <summary>
		/// Создать <see cref="StrategiesMonitorWindow"/>.
		/// </summary>
		public StrategiesMonitorWindow()
		{
			InitializeComponent();

			_rootNode = new StrategyNode(new RootStrategy { Name = "Менеджер стратегий" }, this);
			_rootLogger = new GuiStrategyLogger(_rootLogControl);
			_logInfo.Add(_rootNode, new NodeLogInfo(_rootLogControl, _rootLogger));

			_strategiesTree.ObserveChildItems = true;
			_strategiesTree.Items = new ObservableCollection<StrategyNode> { _rootNode };
		}

		/// <summary>
		/// Менеджер стратегий.
		/// </summary>
		public StrategyManager StrategyManager
		{
			get { return _strategyManager; }
			set
			{
				if (value == _strategyManager)
					return;

				if (_strategyManager != null)
				{
					_strategyManager.StrategyRegistered -= OnStrategyRegistered;
					_strategyManager.StrategyUnRegistered -= OnStrategyUnRegistered;	
				}

				_rootNode.ChildNodes.Clear();

				_strategyManager = value;

				if (_strategyManager != null)
				{
					_strategyManager.StrategyRegistered += OnStrategyRegistered;
					_strategyManager.StrategyUnRegistered += OnStrategyUnRegistered;

					_strategyManager.Strategies.ForEach(AddNode);
					_strategiesTree.Refresh();
				}
			}
		}

		private void OnStrategyUnRegistered(Strategy strategy)
		{
			this.GuiSync(() =>
			{
				// First throws if no child node holds the strategy.
				var node = _rootNode.ChildNodes.First(n => n.Strategy == strategy);
				_rootNode.ChildNodes.Remove(node);
				RemoveLogControl(node);

				_strategiesTree.Refresh();
			});
		}

		private void OnStrategyRegistered(Strategy strategy)
		{
			this.GuiSync(() =>
			{
				AddNode(strategy);
				_strategiesTree.Refresh();
			});
		}

		private void AddNode(Strategy strategy)
		{	
			var node = new StrategyNode(strategy, this);
			_rootNode.ChildNodes.Add(node);
			AddLogControl(node);
		}

		internal void AddLogControl(StrategyNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			var logCtrl = new LogControl();

			var logger = new GuiStrategyLogger(logCtrl);
			// This logger receives only this strategy's messages.
			logger.Strategies.Add(node.Strategy);

			RootGrid.Children.Add(logCtrl);

			// New log controls start hidden in column 1 and appear only when their node is
			// selected.
			logCtrl.SetVisibility(false);
			logCtrl.SetColumn(1);

			_logInfo.Add(node, new NodeLogInfo(logCtrl, logger));

			// The root logger collects messages from every strategy that has a node, so the root
			// view shows them all.
			_rootLogger.Strategies.Add(node.Strategy);
		}

		internal void RemoveLogControl(StrategyNode node)
		{
			var logInfo = _logInfo[node];

			logInfo.Logger.Dispose();
			RootGrid.Children.Remove(logInfo.Ctrl);

			_logInfo.Remove(node);
			node.Dispose();

			_rootLogger.Strategies.Remove(node.Strategy);
		}

		/// <summary>
		/// With no selection the root log is shown. The old item is looked up with TryGetValue
		/// because its node may already have been removed.
		/// </summary>
		private void OnSelectedItemChanged(object sender, RoutedTreeItemEventArgs<StrategyNode> e)
		{
			if (e.NewItem != null)
				_logInfo[e.NewItem].Ctrl.SetVisibility(true);
			else
				_rootLogControl.SetVisibility(true);

			if (e.OldItem != null)
			{
				var logInfo = _logInfo.TryGetValue(e.OldItem);

				if (logInfo != null)
					logInfo.Ctrl.SetVisibility(false);
			}
			else
				_rootLogControl.SetVisibility(false);
		}
	}
}
