/*
 * Contract for help objects that can be played, stopped and asked whether playing.
 */
using UnityEngine;

public interface IHelp {

	void Play();
	void Stop();
	bool IsPlaying();

}
