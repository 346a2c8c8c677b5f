namespace Ecng.Trading.Xaml
{
	using System.Collections.Generic;

	using Hardcodet.Wpf.GenericTreeView;

	/// <summary>
	/// The tree of strategy nodes: a node's children are its <see cref="StrategyNode.ChildNodes"/>.
	/// </summary>
	internal class StrategyNodeTree : TreeViewBase<StrategyNode>
	{
		protected override ICollection<StrategyNode> GetChildItems(StrategyNode parent)
		{
			return parent.ChildNodes;
		}

		protected override object GetHeader(StrategyNode item)
		{
			return item.Strategy.Name;
		}
	}
}
