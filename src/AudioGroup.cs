/*
 * Manages a set of Unity AudioSources as one group. Pooled sources come from an AudioSourcePool
 * built in InitializeAudioGroup, while sources the caller passes to PlayCustomSound are tracked in
 * two parallel lists. Both play paths get volume and pitch by multiplying the AudioManager master
 * value, the group config value and the per-call value. Group-wide calls for volume, pitch, stop,
 * pause and mute walk the pool first and then the custom list. SetVolume fades config.volume over
 * unscaled time in a coroutine, and both ForceVolume and a new fade cancel any running fade.
 * InitializeAudioGroup must run before PlaySound, which reads pool and config.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class AudioGroup : CustomMono
{
	public AudioGroupConfig config;

	protected AudioSourcePool pool;

	protected List<GameObject> customGameObjects;
	protected List<AudioSource> customAudioSources;

	private float targetVolume;
	private float targetPitch;

	// Constructor
	public AudioGroup() {}

	protected override void Awake () 
	{
		base.Awake();
		// Cleared here and set to true only at the end of InitializeAudioGroup, once the pool
		// exists.
		_ready = false;
	}

	// Use this for initialization
	protected virtual void Start () 
	{
		Initialize();
	}

	protected virtual void Initialize()
	{
	}

	public virtual void InitializeAudioGroup(AudioGroupConfig config)
	{
		Initialize();
		this.config = config;
		// The pool is sized by config.poolSize and attached to this group's own GameObject.
		pool = new AudioSourcePool(config.poolSize, gameObject, true, null);
		_ready = true;
	}

	#region Public methods

	/// <summary>
	/// Returns null when the clip is null or the pool hands back no source; otherwise returns the
	/// configured, playing source.
	/// </summary>
	public virtual AudioSource PlaySound(AudioClip _audioClip, float volume, float pitch, bool loop)
	{
		Initialize();

		if(_audioClip == null)
			return null;
		
		AudioSource _audioSource = pool.GetAudioSource();
		if(_audioSource != null)
		{
			_audioSource.playOnAwake				= false;
			_audioSource.rolloffMode                = AudioRolloffMode.Logarithmic;
			// The three factors multiply, so master 0.8, group 0.5 and call 1.0 give 0.4.
			_audioSource.volume						= AudioManager.Instance.masterVolume * config.volume * volume;
			_audioSource.enabled					= true;

			// A reused pooled source may still be playing its previous clip, so it is stopped
			// before the clip is swapped.
			if (_audioSource.isPlaying)
				_audioSource.Stop();

			_audioSource.clip						= _audioClip;
			_audioSource.pitch						= AudioManager.Instance.masterPitch * config.pitch	* pitch;
			_audioSource.loop						= loop;	
			_audioSource.gameObject.SetActive(true);
			_audioSource.Play();
			// The global mute flag is applied after Play, so a muted manager still starts the
			// source but silently.
			_audioSource.mute                       = AudioManager.Instance.isMute;
		}

		return _audioSource;
	}

	public virtual AudioSource PlayCustomSound(AudioClip _audioClip, float volume, float pitch, bool loop, AudioSource _audioSource)
	{
		if(_audioClip == null)
			return null;

		if(_audioSource == null)
			return null;

		if (customAudioSources == null)
		{
			customAudioSources = new List<AudioSource>();
			customGameObjects = new List<GameObject>();
		}

		GameObject go = _audioSource.gameObject;

		// The GameObject is the key, so a source is registered only once, and both lists stay
		// aligned by index.
		if (!customGameObjects.Contains(go))
		{
			customGameObjects.Add(go);
			customAudioSources.Add(_audioSource);
		}

		if(_audioSource.isPlaying)
			_audioSource.Stop();

		_audioSource.clip = _audioClip;
		_audioSource.volume = AudioManager.Instance.masterVolume * config.volume * volume;
		_audioSource.pitch = AudioManager.Instance.masterPitch * config.pitch * pitch;
		_audioSource.loop = loop;
		_audioSource.Play();
        _audioSource.mute = AudioManager.Instance.isMute;

		return _audioSource;
	}

	public virtual void RemoveCustomSound(GameObject _gameObject)
	{
		if (customGameObjects != null && customGameObjects.Contains(_gameObject))
		{
			// One index serves both lists because entries are always added and removed in pairs.
			int index = customGameObjects.IndexOf(_gameObject);
			
			customGameObjects.RemoveAt(index);
			customAudioSources.RemoveAt(index);
		}
	}

	public virtual void CleanCustomAudioSources()
	{
		if (customAudioSources != null)
		{
			int i = 0;
			// i advances only when an entry is kept, because RemoveAt shifts the next entry into
			// slot i; destroyed Unity objects compare equal to null.
			while (i < customAudioSources.Count)
			{
				if (customAudioSources[i] == null)
				{
					customAudioSources.RemoveAt(i);
					customGameObjects.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}
	}

	public virtual void ForceVolume(float volume)
	{
		// Stops any running fade so it cannot overwrite the forced value on its next frame.
		StopAllCoroutines();

		config.volume = volume;
		UpdateVolume();
	}

	public virtual void SetVolume(float volume, float time)
	{
		targetVolume = volume;

		// A positive time starts a fade toward targetVolume; zero or negative sets the volume at
		// once.
		if (time > 0)
		{
			StopAllCoroutines();
			StartCoroutine("_SetVolumeCor", time);
		}
		else
		{
			ForceVolume(volume);
		}
	}

	protected IEnumerator _SetVolumeCor(float time)
	{
		float _t = 0;
		// The start value is captured once. For example, fading from 1 to 0 over 2 seconds gives
		// 0.75 after 0.5 seconds, since Lerp uses _t/time.
		float _v = config.volume;

		while (_t < time)
		{
			_t += Time.unscaledDeltaTime;

			config.volume = Mathf.Lerp(_v, targetVolume, _t/time);
			UpdateVolume();
			yield return new WaitForEndOfFrame();
		}
		
		// Sets the exact target after the loop, whatever the last frame's step was.
		config.volume = targetVolume;
		UpdateVolume();
		yield return new WaitForEndOfFrame();
	}

	public virtual void SetPitch(float pitch)
	{
		config.pitch = pitch;
		UpdatePitch();
	}
	
	public virtual void UpdateVolume()
	{
		// Every source is set to master times group volume only, so the per-call factor given to
		// PlaySound is not kept.
		float v = AudioManager.Instance.masterVolume * config.volume;

        if (pool != null)
        {
		    LinkedList<AudioSource> myPool = pool.GetPool();

		    foreach(AudioSource _as in myPool)
		    {
			    if(_as != null)
			    {
				    if(_as != null)
				    {
					    _as.volume	= v;
				    }
			    }
		    }
        }

		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				if (customAudioSources[i] != null)
				{
					if (customAudioSources[i] != null)
					{
						customAudioSources[i].volume = v;
					}
				}
			}
		}
	}

	public virtual void UpdatePitch()
	{
		// Same as volume: the per-call pitch factor is replaced by master times group pitch.
		float p = AudioManager.Instance.masterPitch * config.pitch;

		if(pool != null)
		{
			LinkedList<AudioSource> myPool = pool.GetPool();
			foreach(AudioSource _as in myPool)
			{
				_as.pitch	= p;
			}
		}

		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				if (customAudioSources[i] != null)
					customAudioSources[i].pitch = p;
			}
		}
	}

	public virtual void Stop()
	{
		if(pool != null)
		{
			LinkedList<AudioSource> myPool = pool.GetPool();
			foreach(AudioSource _as in myPool)
			{
				if(_as != null)
					_as.Stop();
			}
		}

		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				if (customAudioSources[i] != null)
					customAudioSources[i].Stop();
			}
		}
	}
	
	public virtual void Pause()
	{
		if(pool != null)
		{
			LinkedList<AudioSource> myPool = pool.GetPool();
			foreach(AudioSource _as in myPool)
			{
				if(_as != null)
					_as.Pause();
			}
		}

		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				if (customAudioSources[i] != null)
					customAudioSources[i].Pause();
			}
		}
	}
	
	public virtual void Resume()
	{
		LinkedList<AudioSource> myPool = pool.GetPool();
		foreach(AudioSource _as in myPool)
		{
			if(_as != null)
				_as.UnPause();
		}

		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				if (customAudioSources[i] != null)
					customAudioSources[i].UnPause();
			}
		}
	}

	public virtual void Mute()
	{
		LinkedList<AudioSource> myPool = pool.GetPool();
		foreach(AudioSource _as in myPool)
		{
			// Only pooled sources that are currently playing are muted; custom sources are muted
			// whatever their state.
			if(_as != null && _as.isPlaying)
				_as.mute = true;
		}

		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				if (customAudioSources[i] != null)
					customAudioSources[i].mute = true;
			}
		}
	}
	
	public virtual void UnMute()
	{
		LinkedList<AudioSource> myPool = pool.GetPool();
		foreach(AudioSource _as in myPool)
		{
			if(_as != null && _as.isPlaying)
				_as.mute = false;
		}

		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				if (customAudioSources[i] != null)
					customAudioSources[i].mute = false;
			}
		}
	}
	
	public virtual void FreeResources()
	{
		StopAllCoroutines();

        if (pool != null)
        {
		    pool.FreeResources();
        }

		// Entries are nulled and then cleared, but the AudioSource components themselves are not
		// destroyed.
		if (customAudioSources != null)
		{
			for (int i=0; i<customAudioSources.Count; i++)
			{
				customAudioSources[i] = null;
				customGameObjects[i] = null;
			}
			customAudioSources.Clear();
			customGameObjects.Clear();
		}
	}

	/* Protected methods */
	protected virtual void OnDestroy()
	{
		// Destroyed custom sources are purged first, then everything is stopped and released.
		CleanCustomAudioSources();
		Stop();
		FreeResources();
	}
	#endregion
}

[System.Serializable]
public class AudioGroupConfig
{
	public string 	id;
	/// <summary>
	/// The volume and pitch defaults of 1.0 act as neutral factors in the master × group × call
	/// product.
	/// </summary>
	public int		poolSize	= 10;
	public float 	volume		= 1.0f;
	public float 	pitch		= 1.0f;

	public AudioGroupConfig(string id)
	{
		this.id = id;
	}

	public AudioGroupConfig(string id, int poolSize, float volume, float pitch)
	{
		this.id = id;
		this.poolSize = poolSize;
		this.volume = volume;
		this.pitch = pitch;
	}
}
