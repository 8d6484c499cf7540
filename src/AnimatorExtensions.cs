using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Waits on animator states from coroutines.
/// </summary>
public static class AnimatorExtensions
{
	/// <summary>
	/// Runs until the animator has left stateName or reached normalizedTime in it.
	/// </summary>
	public static IEnumerator WhilePlaying(this Animator animator, string stateName, int layer = 0, float normalizedTime = 1f)
	{
		// The state starts on the frame after Play.
		yield return null;
		while (animator != null)
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
			if (!info.IsName(stateName) || info.normalizedTime >= normalizedTime)
			{
				break;
			}
			yield return null;
		}
	}

	public static IEnumerator Play(this Animator animator, string stateName, Action onFinished)
	{
		animator.Play(stateName, 0);
		yield return WhilePlaying(animator, stateName, 0, 1f);
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
