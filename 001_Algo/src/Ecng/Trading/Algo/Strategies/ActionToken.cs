/*
 * Collects, through chained calls, the delegates that describe one conditional step: a required
 * start condition, an action (plain or value-returning), a handler run after that action, and a
 * predicate that decides whether the token is finished. The setters are private and are reached
 * only through the fluent public methods, each of which returns the same instance. Internal
 * getters hand the stored delegates back out. A handler must be attached after the matching kind
 * of Do call, because each Activated overload checks that its action is already set.
 */
using System;

using Ecng.Collections;
using Ecng.Common;

namespace Ecng.Trading.Algo.Strategies
{
	public class ActionToken
	{
		private Func<bool> _condition;
		private Action _doAction;
		private Func<object> _doFuncAction;
		private Action _activatedAction;
		private Action<object> _activatedFuncAction;
		private Func<bool> _canFinish;

		internal ActionToken(Func<bool> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			SetInitialCondition(action);
			// By default the token finishes after a single run, since Actioned always returns
			// true.
			SetCanFinish(Actioned);
		}

		internal Func<bool> GetInitialCondition()
		{
			return _condition;
		}

		private void SetInitialCondition(Func<bool> value)
		{
			_condition = value;
		}

		internal Action GetAction()
		{
			return _doAction;
		}

		private void SetAction(Action value)
		{
			_doAction = value;
		}

		internal Func<object> GetResultAction()
		{
			return _doFuncAction;
		}

		private void SetResultAction(Func<object> value)
		{
			_doFuncAction = value;
		}

		internal Action GetActivatedHandler()
		{
			return _activatedAction;
		}

		private void SetActivatedHandler(Action value)
		{
			_activatedAction = value;
		}

		internal Action<object> GetActivatedObjectHandler()
		{
			return _activatedFuncAction;
		}

		private void SetActivatedObjectHandler(Action<object> value)
		{
			_activatedFuncAction = value;
		}

		internal Func<bool> GetCanFinish()
		{
			return _canFinish;
		}

		private void SetCanFinish(Func<bool> value)
		{
			_canFinish = value;
		}

		public ActionToken MakePeriodical()
		{
			// A periodical token with no predicate never finishes, because CantFinish always
			// returns false.
			return MakePeriodical(CantFinish);
		}

		public ActionToken MakePeriodical(Func<bool> canFinish)
		{
			if (canFinish == null)
				throw new ArgumentNullException("canFinish");

			SetCanFinish(canFinish);
			return this;
		}

		public ActionToken Do(Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			SetAction(action);
			return this;
		}

		public ActionToken Do<T>(Func<T> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// The typed function is wrapped so that its result is returned as object; a value-type
			// result such as an int is boxed.
			SetResultAction(() => action());
			return this;
		}

		public ActionToken Activated(Action handler)
		{
			if (handler == null)
				throw new ArgumentNullException("handler");

			if (GetAction() == null)
				throw new InvalidOperationException("Не задано действие до этого обработчика.");

			SetActivatedHandler(handler);
			return this;
		}

		public ActionToken Activated<T>(Action<T> handler)
		{
			if (handler == null)
				throw new ArgumentNullException("handler");

			if (GetResultAction() == null)
				throw new InvalidOperationException("Для этого обработчика должно быть указано типизированное действие до него.");

			// The stored handler casts the boxed result back to T, so a T different from the one
			// given to Do<T> (for example int versus long) throws when the handler runs.
			SetActivatedObjectHandler(obj => handler((T)obj));
			return this;
		}

		private static bool Actioned()
		{
			return true;
		}

		private static bool CantFinish()
		{
			return false;
		}
	}
}
