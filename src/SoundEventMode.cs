/*
 * Sound playback modes: a single clip, or several picked randomly, in sequence, or randomly
 * without repeats.
 */
using UnityEngine;

public enum SoundEventMode
{
	SINGLE,
	MULTI_RANDOM,
	MULTI_SEQUENCE,
	MULTI_RANDOM_NOREPEAT
}
