/*
 * Parent strategy that runs a set of parallel child strategies and decides when the whole batch
 * stops. Children are checked as they are added, and the finished flag is cleared on each run.
 * OnProcess keeps the batch going until it leaves the running state, a stopped child has set the
 * flag in First mode, or no children remain.
 */
using Ecng.Common;

namespace Ecng.Trading.Algo.Strategies
{
	public class BatchStrategy : Strategy
	{
		private bool _finished;
		private BatchFinishModes _finishMode;

		public BatchStrategy(BatchFinishModes finishMode)
		{
			FinishMode = finishMode;

			// Any child that is not parallel is rejected as it is added; DisposeManaged removes
			// this subscription.
			ChildStrategies.Adding += AddingChildProcessStrategy;
		}

		public BatchFinishModes FinishMode
		{
			get { return _finishMode; }
			private set { _finishMode = value; }
		}

		protected override void OnRunning()
		{
			// Running with no children is an error, so an empty batch never starts.
			if (ChildStrategies.Count == 0)
				throw new System.InvalidOperationException("В управляющей стратегии должны быть дочерние стратегии.");

			_finished = false;
			base.OnRunning();
		}

		protected override void OnChildStopped(Strategy childStrategy)
		{
			base.OnChildStopped(childStrategy);

			// A First batch is finished when its first child stops.
			if (FinishMode == BatchFinishModes.First)
				_finished = true;
		}
		
		private static void AddingChildProcessStrategy(Strategy item)
		{
			if (!item.IsParallel)
				throw new System.ArgumentException("Дочерняя стратегия должна быть параллельной.", "item");
		}

		protected override StrategyProcessResults OnProcess()
		{
			if (ProcessState != StrategyProcessStates.Runned)
				return StrategyProcessResults.Stop;

			if (_finished)
				return StrategyProcessResults.Stop;

			if (ChildStrategies.Count == 0)
				return StrategyProcessResults.Stop;

			return StrategyProcessResults.Continue;
		}

		protected override void DisposeManaged()
		{
			ChildStrategies.Adding -= AddingChildProcessStrategy;
			base.DisposeManaged();
		}
	}
}
