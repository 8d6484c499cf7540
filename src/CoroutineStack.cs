using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Coroutine functions run one after another, in the order added, on the CoroutineStackManager.
/// running stays true until the last one has ended.
/// </summary>
public class CoroutineStack
{
	private readonly List<IEnumeratorCoroutineDelegate> _funcs = new List<IEnumeratorCoroutineDelegate>();
	private readonly CoroutineStackManager _manager;
	private bool _running;

	public CoroutineStack(CoroutineStackManager manager)
	{
		_manager = manager;
	}

	public bool running
	{
		get { return _running; }
	}

	public void Add(IEnumeratorCoroutineDelegate func)
	{
		_funcs.Add(func);
	}

	/// <summary>
	/// Empties the queue; a function already started runs to its end.
	/// </summary>
	public void Clear()
	{
		_funcs.Clear();
	}

	public void Run()
	{
		_running = true;
		_manager.StartCoroutine(RunAll());
	}

	private IEnumerator RunAll()
	{
		while (_funcs.Count > 0)
		{
			IEnumeratorCoroutineDelegate func = _funcs[0];
			_funcs.RemoveAt(0);
			yield return _manager.StartCoroutine(func());
		}
		_running = false;
	}
}
