/*
 * One-shot sound component: it adds its own AudioSource when enabled, and Play waits an optional
 * unscaled delay, applies clip, volume, pan and loop, plays, and destroys the component once
 * playback ends. Volume follows the SFX or music setting of the Persistence singleton and is
 * reapplied on volume change events or when volumeSource changes. Unless ignoreListenerPause is
 * set, GameManager's pause event stops and resumes the source at its saved time. Disabling
 * destroys it; destruction unsubscribes, removes the AudioSource and raises Destroyed.
 */
using UnityEngine;
using System.Collections;
using com.CYNORIX.GameManagerFramework.Base;

public class Sound : MonoBehaviour
{

	public AudioClip clip;
	[Range (-1f, 1f)]
	public float pan;
	protected float lastPan=0;

	protected bool _used;

	protected AudioSource asource;
	public float seconds=0;
	public bool isPlaying{
		get{
			return asource.isPlaying;
		}
	}
	protected float audioTime=0;
	public bool loop;
	public SoundVolumeSource volumeSource;
	protected SoundVolumeSource oldSoundVolumeSource;
	protected bool _ignoreListenerPause;
	

	protected void OnEnable ()
	{
		asource = this.gameObject.AddComponent<AudioSource> ();
		lastPan = pan;
	}

	public bool ignoreListenerPause {
		get {
			return _ignoreListenerPause;
		}
		set {
			// Guarding on a change keeps the pause handler from being added twice.
			if (value != _ignoreListenerPause) {
				setIgnorePause (value);
				_ignoreListenerPause = value;
			}
		}
	}


	protected void Update ()
	{
		if (pan != lastPan) {
			if (asource != null) {
				asource.pan = pan;
			}
			lastPan = pan;
		}
		if (volumeSource != oldSoundVolumeSource) {
			assignVolume ();
			oldSoundVolumeSource = volumeSource;
		}
	}
		
	protected void setIgnorePause(bool v){
		if (v) {
			SingletonGameObject<GameManager>.Instance.OnPause -= Paused;
		} else {
			SingletonGameObject<GameManager>.Instance.OnPause += Paused;
		}
	}
	public void Play(){
		// Play works once per component; later calls do nothing.
		if (_used) {
			return;
		}
		_used = true;
		this.StartCoroutine("wait");
	}
	protected IEnumerator wait ()
	{
		
		if (seconds > 0) {
			float end = Time.unscaledTime+seconds;
			// Unscaled time keeps the delay running while Time.timeScale is zero.
			while (Time.unscaledTime< end) {
				
				yield return new WaitForEndOfFrame ();	
			}
		}
		// The pause subscription is made here, when playback starts, following the flag's current
		// value.
		setIgnorePause(_ignoreListenerPause);
		asource.clip =  clip;
		assignVolume();
		assignEvents();
		asource.pan = pan;
		asource.loop = loop;
		asource.Play ();

		// Keeps waiting while the game is paused, since Paused stops the source and isPlaying
		// turns false.
		while (asource.isPlaying || SingletonGameObject<GameManager>.Instance.Paused) {
			yield return new WaitForEndOfFrame ();
		}
		Destroy (this);
	}
	protected void assignVolume(){
		// Any other volumeSource value leaves the volume as it was.
		switch (volumeSource) {
		case SoundVolumeSource.SFX:
			asource.volume = SingletonGameObject<Persistence>.Instance.sfxVolume;
			break;
		case SoundVolumeSource.MUSIC:
			asource.volume = SingletonGameObject<Persistence>.Instance.musicVolume;
			break;
		}

	}
	protected void assignEvents(){
		SingletonGameObject<Persistence>.Instance.OnSFXVolumeChange += OnVolumeChange;
		SingletonGameObject<Persistence>.Instance.OnNarrationVolumeChange += OnVolumeChange;
		SingletonGameObject<Persistence>.Instance.OnMusicVolumeChange += OnVolumeChange;
	}
	protected void OnVolumeChange(float ratio){
		assignVolume ();
	}
	protected void unassignEvents(){
		if(SingletonGameObject<Persistence>.exists){
			SingletonGameObject<Persistence>.Instance.OnSFXVolumeChange -= OnVolumeChange;
			SingletonGameObject<Persistence>.Instance.OnNarrationVolumeChange -= OnVolumeChange;
			SingletonGameObject<Persistence>.Instance.OnMusicVolumeChange -= OnVolumeChange;
		}
	}
	protected void Paused(bool paused){
		if (paused) {
			audioTime = asource.time;
			asource.Stop ();
		} else {
			asource.Play ();
			// Time is set after Play so playback resumes from the stored position.
			asource.time = audioTime;
			assignVolume ();
		}
	}
	protected void OnDisable(){
		Destroy (this);
	}
	protected void OnDestroy(){
		unassignEvents ();
		StopAllCoroutines ();
		if (SingletonGameObject<GameManager>.exists) {
			SingletonGameObject<GameManager>.Instance.OnPause -= Paused;
		}
		Destroy (asource);
		asource = null;
		if (Destroyed != null) {
			Destroyed (this);	
		}
	}
	public event System.Action<Sound> Destroyed;
}
