using UnityEngine;

/// <summary>
/// A tutorial animation: Play shows the object and plays the help state once; it is playing until
/// that state ends or Stop hides it.
/// </summary>
public class AnimatorHelp : MonoBehaviour, IHelp
{
	public Animator animator;
	public string stateName = "Help";

	private bool _playing;

	public void Play()
	{
		gameObject.SetActive(true);
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
		if (animator != null)
		{
			animator.Play(stateName, 0, 0f);
		}
		_playing = true;
	}

	public void Stop()
	{
		_playing = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Until the state has been entered it still counts as playing.
	/// </summary>
	public bool IsPlaying()
	{
		if (!_playing || animator == null)
		{
			return false;
		}
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		if (info.IsName(stateName) && info.normalizedTime >= 1f)
		{
			_playing = false;
		}
		return _playing;
	}
}
