/*
 * Singleton that adds Sound components to a given object, configures them, starts playback and
 * tracks live sounds. Shorter PlaySound overloads supply zero delay, no loop and pause-following
 * defaults. Each sound's Destroyed event removes it from the list, so the list holds only sounds
 * not yet destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class SoundManager: SingletonGameObject<SoundManager>
{
	public List<Sound> sounds = new List<Sound> ();
	public override void Initialize ()
	{
	}


	public Sound PlaySound (AudioClip ac, float pan, GameObject audioSourcesParent)
	{
		return this.PlaySound (ac, pan, audioSourcesParent, 0, false, false);
	}

	public Sound PlaySound (AudioClip ac, float pan, GameObject audioSourcesParent, float seconds)
	{
		return this.PlaySound (ac, pan, audioSourcesParent, seconds, false, false);
	}
	public Sound PlaySound (AudioClip ac, float pan, GameObject audioSourcesParent, float seconds, bool loop)
	{
		return this.PlaySound (ac, pan, audioSourcesParent, seconds, loop, false);
	}
	public Sound PlaySound (AudioClip ac, float pan, GameObject audioSourcesParent, float seconds, bool loop, bool ignoreListenerPause)
	{
		
		Sound so = audioSourcesParent.AddComponent<Sound> ();
		so.Destroyed += SoundDestroyed;
		so.clip = ac;
		so.pan = pan;
		so.seconds = seconds;
		so.loop = loop;
		// Set before Play so the pause subscription made when playback starts follows this flag.
		so.ignoreListenerPause = ignoreListenerPause;
		so.Play ();
		sounds.Add (so);
		return so;
	}
	protected void SoundDestroyed(Sound s){
		s.Destroyed -= SoundDestroyed;
		sounds.Remove (s);
	}
	public void DestroyAll(GameObject audioSourcesParent)
	{
		Sound[] parentSounds = audioSourcesParent.GetComponents<Sound>();
		if (parentSounds.Length > 0) {
			foreach (Sound sound in parentSounds) {
				
				// Destroying each Sound triggers its cleanup and its removal from the list.
				Destroy (sound);
			}
		}
	}
	protected override void  OnDisable ()
	{
		base.OnDisable ();
	}
	

}
