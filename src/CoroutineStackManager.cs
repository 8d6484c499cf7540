using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// The persistent object that runs every CoroutineStack, so a stack outlives the scene that made
/// it.
/// </summary>
public class CoroutineStackManager : SingletonGameObject<CoroutineStackManager>
{
	public CoroutineStack Create()
	{
		return new CoroutineStack(this);
	}
}
