/*
 * Which volume setting a sound follows: effects or music.
 */
using UnityEngine;

public enum SoundVolumeSource {

	SFX,
	MUSIC
}
