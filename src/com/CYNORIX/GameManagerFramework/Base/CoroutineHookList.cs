using System.Collections;
using System.Collections.Generic;

namespace com.CYNORIX.GameManagerFramework.Base
{
	/// <summary>
	/// Coroutine functions that the GameManager runs one after another at a level transition, lowest
	/// priority first. A function may remove itself while it runs.
	/// </summary>
	public class CoroutineHookList
	{
		private class Hook
		{
			public object func;
			public int priority;
			public ParameterReturner<IEnumerator> start;
		}

		private readonly List<Hook> _hooks = new List<Hook>();

		public void AddFirst(IEnumeratorCoroutineDelegate func)
		{
			_hooks.Insert(0, new Hook { func = func, priority = int.MinValue, start = () => func() });
		}

		public void Add<T>(IEnumeratorCoroutineDelegateParam<T> func, ParameterReturner<T> param, int priority)
		{
			int index = _hooks.FindIndex(h => h.priority > priority);
			Hook hook = new Hook { func = func, priority = priority, start = () => func(param()) };
			_hooks.Insert(index < 0 ? _hooks.Count : index, hook);
		}

		public void RemoveFunc(IEnumeratorCoroutineDelegate func)
		{
			_hooks.RemoveAll(h => func.Equals(h.func));
		}

		public void RemoveFunc<T>(IEnumeratorCoroutineDelegateParam<T> func)
		{
			_hooks.RemoveAll(h => func.Equals(h.func));
		}

		public IEnumerator Run()
		{
			foreach (Hook hook in _hooks.ToArray())
			{
				yield return hook.start();
			}
		}
	}
}
