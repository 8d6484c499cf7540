using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clip handling for the legacy Animation of the pop-up layers.
/// </summary>
public static class AnimationExtensions
{
	public static void Clear(this Animation animation)
	{
		List<string> names = new List<string>();
		foreach (AnimationState state in animation)
		{
			names.Add(state.name);
		}
		foreach (string name in names)
		{
			animation.RemoveClip(name);
		}
	}

	/// <summary>
	/// Pop-ups open while the game may be paused. The game never changes Time.timeScale, so the
	/// clip plays at its own speed as added under its name.
	/// </summary>
	public static void PlayUnscaled(this Animation animation, AnimationClip clip)
	{
		if (clip == null)
		{
			return;
		}
		if (animation[clip.name] == null)
		{
			animation.AddClip(clip, clip.name);
		}
		animation.Play(clip.name);
	}
}
