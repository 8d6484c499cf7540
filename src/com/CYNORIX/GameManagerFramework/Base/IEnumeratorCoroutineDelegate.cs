/*
 * Coroutine factory delegates that return an IEnumerator, one taking no argument and one taking a
 * typed argument.
 */
using System.Collections;

namespace com.CYNORIX.GameManagerFramework.Base
{
	public delegate IEnumerator IEnumeratorCoroutineDelegate();
	
	public delegate IEnumerator IEnumeratorCoroutineDelegateParam<T>(T param);
}
