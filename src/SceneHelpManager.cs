using UnityEngine;

/// <summary>
/// The scene's help: plays after delay seconds without an action by the player. Stop hides it and
/// starts the wait again; Deactivate hides it for good, for example once the scene is won.
/// </summary>
public class SceneHelpManager : MonoBehaviour
{
	public AnimatorHelp help;
	public float delay = 5f;

	private float _idleTime;
	private bool _deactivated;

	void Update()
	{
		if (_deactivated || help == null || help.IsPlaying())
		{
			return;
		}
		_idleTime += Time.deltaTime;
		if (_idleTime >= delay)
		{
			_idleTime = 0f;
			help.Play();
		}
	}

	public void Stop()
	{
		_idleTime = 0f;
		if (help != null)
		{
			help.Stop();
		}
	}

	public void Deactivate()
	{
		Stop();
		_deactivated = true;
	}
}
