/*
 * Central audio controller that lasts across scene loads. There is one instance: it is found by
 * name, given the component if missing, or loaded from a Resources prefab. Sounds are routed by
 * group id to AudioGroup components, which come either from audioGroupConfigs in Awake or from
 * RegisterPrivateAudioGroup at runtime. Global volume, pitch, pause, stop, mute and free calls
 * walk both group lists and also touch the two background music channels and the voices source.
 * Background music crossfades by fading out the current channel, swapping to the other and fading
 * that one in, timed in unscaled time. Per-GameObject AudioSource pools feed the GameObject-based
 * PlaySound overload, and the mute flag is saved through PersistenceManager.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Audio Manager.
/// </summary>
public class AudioManager : MonoBehaviour
{
	#region Properties

    /// <summary>
    /// The master volume.
    /// </summary>
    [Range(0, 1)]
    public float masterVolume = 1f;

    /// <summary>
    /// The master pitch.
    /// </summary>
    [Range(0, 5)]
    public float masterPitch = 1f;

    /// <summary>
    /// The default fade time.
    /// </summary>
    [Range(0, 5)]
    public float defaultFadeTime = 1f;

    /// <summary>
    /// Definitions from which Awake builds one child AudioGroup each; editing this list after Awake
    /// does not change groups that were already built.
    /// </summary>
    [HideInInspector]
    public List<AudioGroupConfig> audioGroupConfigs = new List<AudioGroupConfig>();

    /// <summary>
    /// The audio groups.
    /// </summary>
    [HideInInspector]
    public List<AudioGroup> audioGroups = new List<AudioGroup>();

    /// <summary>
    /// Groups added at runtime through RegisterPrivateAudioGroup; lookups by id search them after
    /// audioGroups, and every global volume, pitch, pause, stop, mute and free call includes them.
    /// </summary>
    [HideInInspector]
    public List<AudioGroup> privateAudioGroups = new List<AudioGroup>();

    // ********** BACKGROUND MUSIC **********
    public bool _isMute;
    /// <summary>
    /// The two background channels are used in turn for crossfades; both must be assigned, since
    /// Awake writes their volume without a null check.
    /// </summary>
    [RedNull]
    public AudioSource backgroundAudioSourceA;
    [RedNull]
    public AudioSource backgroundAudioSourceB;

    /// <summary>
    /// The background music fade time.
    /// </summary>
    [Range(1, 5)]
    public float backgroundMusicFadeTime = 3.5f;

    /// <summary>
    /// The channel currently treated as active; Awake sets it to A and SwapBackgroundChannels
    /// toggles it, and isBackgroundPlaying and both fade coroutines read it.
    /// </summary>
    private AudioSource backgroundAudioSource;

    // ********** VOICES **********
    [RedNull]
    public AudioSource voicesAudioSource;
    /// <summary>
    /// When false, PlayVoices ignores new clips.
    /// </summary>
    private bool _isVoicesActive = true;
    /// <summary>
    /// Read on every frame of _SetVoicesVolumeCor rather than copied at its start.
    /// </summary>
    private float _voicesTargetVolume;
    private bool _isVoicesFading = false;

    // ********** OBPOOLING **********
    private  Dictionary<GameObject, AudioSourcePool> obPools = new Dictionary <GameObject, AudioSourcePool>();
	#endregion

	#region Variables

    private float  oldVolume;
	/// <summary>
	/// Set by OnApplicationQuit; while true and the application is playing, Instance returns null
	/// instead of finding or recreating a manager during shutdown.
	/// </summary>
	private static bool isQuit = false;
	/// <summary>
	/// True once Instance has returned a manager and false again after quit; being a plain static
	/// field, it can be checked without triggering creation through Instance.
	/// </summary>
	public static bool exists;

	#endregion

	#region Singleton

    /// <summary>
    /// Handles of the running background fades, kept so that starting a fade of the same kind first
    /// stops the previous one.
    /// </summary>
    private Coroutine _fadeInCor;
    private Coroutine _fadeOutCor;
	/// <summary>
	/// Stores the instance.
	/// </summary>
	private static AudioManager _instance;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static AudioManager Instance
	{
		// Resolution order: a GameObject named AudioManager in the scene, else the cached
		// instance, else a fresh copy of the Resources prefab of that name. The name lookup runs
		// on every access, so a scene object with that name replaces the cached instance.
		get
		{
			if( isQuit && Application.isPlaying )
			{
				return null;
			}

            GameObject go = GameObject.Find("AudioManager");
            if(go != null)
            {
                AudioManager temp = go.GetComponent<AudioManager>();
                if(temp == null)
                {
                    temp = go.AddComponent<AudioManager>();
                }
                _instance = temp;
            }

			if( _instance == null )
			{
				// The prefab must be a GameObject that carries an AudioManager, otherwise the cast
				// or GetComponent below gives null.
				Object prefab = Resources.Load( "AudioManager" );
				if( prefab == null )
				{
					Debug.LogWarning( "[AudioManager] Prefab must exist in Resources" );
					return null;
				}
				_instance = (Instantiate( prefab ) as GameObject).GetComponent<AudioManager>();
				// Renaming removes the suffix that Instantiate appends to the name, so the
				// GameObject.Find lookup above finds this copy on later calls.
				_instance.name = "AudioManager";
			}

			exists = true;
			return _instance;
		}
	}

	/// <summary>
	/// Prevent creation or use of a new instance after quit.
	/// </summary>
	public void OnApplicationQuit()
	{
		isQuit = true;
		exists = false;
		_instance = null;
	}

	#endregion

	#region MonoBehaviour_Methods

    private void Awake()
	{
		// Keeps the manager, its child groups and any pool children alive across scene loads.
		DontDestroyOnLoad( gameObject );

        SetupInternalAudioGroups();

        // Only the flag is restored here; it reaches a source when background music fades in or a
        // voice clip starts, since both copy it into the source's mute.
        if (PersistenceManager.ExistKey("MASTERMUTE"))
        {
            _isMute = PersistenceManager.GetBool("MASTERMUTE");
        }

        // Both channels start silent and A becomes current, so the first PlayBackgroundMusic fades
        // in on A.
        backgroundAudioSourceA.volume = 0;
        backgroundAudioSourceB.volume = 0;
        backgroundAudioSource = backgroundAudioSourceA;
    }

    /// <summary>
    /// Each config gets a child GameObject named after its id; FreeResources and
    /// FreeResourcesIgnore match groups by that GameObject name.
    /// </summary>
    private void SetupInternalAudioGroups()
    {
        for (int i = 0; i < audioGroupConfigs.Count; i++)
        {
            GameObject go = new GameObject(audioGroupConfigs[i].id);
            go.transform.SetParent(transform);

            AudioGroup audioGroup = go.AddComponent<AudioGroup>();
            audioGroup.InitializeAudioGroup(audioGroupConfigs[i]);
            audioGroups.Add(audioGroup);
        }
    }
	#endregion

	#region AudioManager_Methods

    public void AddAudioGroupConfig()
    {
        // Every new entry gets the same placeholder id, and GetAudioGroupConfig returns only the
        // first entry with a given id, so ids need renaming to stay distinct.
        audioGroupConfigs.Add(new AudioGroupConfig("New AudioGroup"));
    }

    public AudioGroupConfig GetAudioGroupConfig(string id)
    {
        AudioGroupConfig res = null;
        // The res == null condition ends the loop at the first match; an unknown id returns null.
        for (int i = 0; i < audioGroupConfigs.Count && res == null; i++)
        {
            if(audioGroupConfigs[i].id == id)
            {
                res = audioGroupConfigs[i];
            }
        }
        return res;
    }

    public void RemoveAudioGroupConfig(string id)
    {
        AudioGroupConfig config = GetAudioGroupConfig(id);
        if(config != null)
        {
            // Only the config is removed; a group already built from it in Awake stays in
            // audioGroups.
            audioGroupConfigs.Remove(config);
        }
    }

    private AudioGroup GetAudioGroup(string id)
    {
        AudioGroup audioGroup = null;
        // Public groups are searched before private ones, so a private group that shares an id
        // with a public group is never returned by id.
        for (int i = 0; i < audioGroups.Count && audioGroup == null; i++)
        {
            if(audioGroups[i].config.id == id)
            {
                audioGroup = audioGroups[i];
            }
        }

        if (audioGroup == null)
        {
            for (int i = 0; i < privateAudioGroups.Count && audioGroup == null; i++)
            {
                if (privateAudioGroups[i].config.id == id)
                {
                    audioGroup = privateAudioGroups[i];
                }
            }
        }

        return audioGroup;
    }

    public void RegisterPrivateAudioGroup(AudioGroup audioGroup)
    {
        // Null and already registered groups are ignored, so registering twice does not make
        // global operations reach a group twice.
        if (audioGroup != null && !privateAudioGroups.Contains(audioGroup))
        {
            privateAudioGroups.Add(audioGroup);
        }
    }

    public void UnRegisterPrivateAudioGroup(AudioGroup audioGroup)
    {
        if (audioGroup != null && privateAudioGroups.Contains(audioGroup))
        {
            privateAudioGroups.Remove(audioGroup);
        }
    }

    public GameObject[] GetObPoolsGameObjects()
    {
        // Copies the pool keys in the dictionary's enumeration order; the array is a snapshot that
        // later pools do not change.
        GameObject[] res = new GameObject[obPools.Keys.Count];
        int counter = 0;
        foreach (GameObject item in obPools.Keys)
        {
            res[counter] = item;
            counter++;
        }
        return res;
    }

    public void CreateObPool(GameObject _go, int _poolSize, AudioSource _refAudioSource = null)
    {
        if (!obPools.ContainsKey(_go))
        {
            // The pool creates its sources as child GameObjects of _go and can copy settings from
            // _refAudioSource.
            obPools.Add(_go, new AudioSourcePool(_poolSize, _go, true, _refAudioSource));
        }
        else
        {
            // The existing pool is kept, and the new size and reference source are ignored.
            Debug.LogWarning(string.Format("[AudioManager] {0} already has its own AudioSourcePool", _go.name));
            
        }
    }

    public AudioSource PlaySound( AudioClip _audioClip, string groupId)
    {
        AudioGroup group = GetAudioGroup(groupId);
        if(group == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return null;
        }

        return group.PlaySound(_audioClip, 1, 1, false);
    }

    public AudioSource PlaySound(AudioClip _audioClip, string groupId, float _volume, float _pitch, bool _loop)
    {
        AudioGroup group = GetAudioGroup(groupId);
        if (group == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return null;
        }

        return group.PlaySound(_audioClip, _volume, _pitch, _loop);
    }

    public AudioSource PlayCustomSound(AudioClip _audioClip, string groupId, float _volume, float _pitch, bool _loop, AudioSource _audioSource)
    {
        AudioGroup group = GetAudioGroup(groupId);
        if (group == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return null;
        }

        return group.PlayCustomSound(_audioClip, _volume, _pitch, _loop, _audioSource);
    }

    public void RemoveCustomSound(GameObject _gameObject, string groupId)
    {
        AudioGroup group = GetAudioGroup(groupId);
        if (group == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return;
        }

        group.RemoveCustomSound(_gameObject);
    }

    public AudioSource PlaySound( AudioClip _audioClip, float _volume, float _pitch, bool _loop, GameObject _go)
    {
        // No source is passed, so the sound plays only if CreateObPool was called for _go;
        // otherwise null is returned. Pooled sources count as recycled, so the 500 and 1 distances
        // are not applied on this path.
        return PlaySound( _audioClip, _volume, _pitch, _loop, 500, 1, null, Vector3.zero, _go );
    }

    private AudioSource PlaySound( AudioClip _audioClip, float _volume, float _pitch, bool _loop, float _maxVolDist, float _minVolDist, AudioSource _audioSource, Vector3 _position, GameObject _go )
    {
        if ( _audioClip == null )
        {
            return null;
        }

        bool recycled = false;

        // With no source given, one is taken from _go's pool and marked recycled, which later
        // skips the distance setup and the forced activation.
        if ( _audioSource == null )
        {
            if ( _go != null && obPools.ContainsKey( _go ) )
            {
                _audioSource = obPools[ _go ].GetAudioSource();
                recycled = true;
            }

            if ( _audioSource != null )
            {
                _audioSource.playOnAwake = false;
                _audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
                _audioSource.volume = masterVolume;
            }
        }

			
        if ( _audioSource != null )
        {
            _audioSource.enabled = true;
            // Vector3.zero means "keep the current position", so this parameter cannot move a
            // sound to the exact origin.
            if ( _position != Vector3.zero )
            {
                _audioSource.transform.position = _position;
            }

            // A recycled source may still be playing when its pool had no idle one; it is stopped
            // and reused for the new clip.
            if ( _audioSource.isPlaying )
            {
                _audioSource.Stop();
            }
            _audioSource.clip = _audioClip;
            _audioSource.pitch = _pitch;

            _audioSource.loop = _loop;
            _audioSource.volume = _volume;

            if ( !recycled )
            {
                _audioSource.maxDistance = _maxVolDist;
                _audioSource.minDistance = _minVolDist;
                _audioSource.gameObject.SetActive( true );
            }

            // A recycled source on an inactive GameObject is configured but does not play.
            if ( _audioSource.gameObject.activeSelf )
            {
                _audioSource.Play();
            }
        }

        return _audioSource;
    }

    public void SetMasterVolume( float volume )
    {
        // The field is assigned before the groups update. The background channel takes the raw
        // master value only while it is playing; a paused channel keeps its old volume until the
        // next fade-in, which targets masterVolume.
        masterVolume = volume;

        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].UpdateVolume();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].UpdateVolume();
        }

        if (isBackgroundPlaying)
        {
            backgroundAudioSource.volume = masterVolume;
        }
    }

    public void SetMasterPitch(float pitch)
    {
        // Same order as SetMasterVolume; the background pitch is set only while that channel is
        // playing.
        masterPitch = pitch;

        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].UpdatePitch();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].UpdatePitch();
        }

        if (isBackgroundPlaying)
        {
            backgroundAudioSource.pitch = masterPitch;
        }
    }

    public void SetGroupVolume(string groupId, float volume)
    {
        SetGroupVolume(groupId, volume, defaultFadeTime);
    }

    public void SetGroupVolume(string groupId, float volume, float fadeTime)
    {
        AudioGroup group = GetAudioGroup(groupId);
        // An unknown id is ignored silently, whereas PlaySound logs a warning.
        if(group != null)
        {
            group.SetVolume(volume, fadeTime);
        }
    }

    public void SetPrivateGroupsVolume(float volume)
    {
        SetPrivateGroupsVolume(volume, defaultFadeTime);
    }

    public void SetPrivateGroupsVolume(float volume, float fadeTime)
    {
        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].SetVolume(volume, fadeTime);
        }
    }

    public void SetGroupPitch(string groupId, float pitch)
    {
        AudioGroup group = GetAudioGroup(groupId);
        if (group != null)
        {
            group.SetPitch(pitch);
        }
    }

    public void FreeGroupResources(string groupId)
    {
        AudioGroup group = GetAudioGroup(groupId);
        if(group != null)
        {
            group.FreeResources();
        }
    }

    public void FreePrivateGroupResources()
    {
        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].FreeResources();
        }
    }

    public void Pause()
    {
        // isBackgroundPlaying is false for a paused source, so a second Pause leaves the
        // background channel as it is.
        PauseBackgroundMusic();
        PauseVoices();

        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Pause();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Pause();
        }
    }

    public void Stop()
    {
        // Background music fades out over backgroundMusicFadeTime rather than stopping at once,
        // and the voices source is not stopped here, although Pause does cover voices.
        StopBackgroundMusic();

        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Stop();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Stop();
        }
    }

    public void Stop(string groupId)
    {
        AudioGroup group = GetAudioGroup(groupId);
        if(group != null)
        {
            group.Stop();
        }
    }

    public void Resume()
    {
        // UnPause is called without first checking that the source was paused.
        ResumeBackgroundMusic();
        ResumeVoices();

        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Resume();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Resume();
        }
    }

	public void Mute()
	{
		MuteBackgroundMusic();
        MuteVoices();

        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Mute();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Mute();
        }

        // The flag is saved right away under the MASTERMUTE key, which Awake reads back on the
        // next start.
        _isMute = true;

        PersistenceManager.SaveBool("MASTERMUTE", _isMute);
	}

	public void UnMute()
	{
		UnMuteBackgroundMusic();
        UnMuteVoices();

        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].UnMute();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].UnMute();
        }

        _isMute = false;

        PersistenceManager.SaveBool("MASTERMUTE", _isMute);
    }

    #endregion

    #region Background_Music

    /// <summary>
    /// AudioSource.isPlaying is false while paused, so a paused channel counts as not playing here;
    /// this needs Awake to have set the current channel.
    /// </summary>
    protected bool isBackgroundPlaying
    {
        get 
        { 
            return backgroundAudioSource.isPlaying; 
        }
    }

	public bool isMute
	{
		get
		{
			return _isMute;
		}
	}

    public void PlayBackgroundMusic(AudioClip clip)
    {
        if (isBackgroundPlaying)
        {
            // StartCoroutine runs _FadeOutCor up to its first yield, so it captures the old
            // channel before the swap. The swap then stops and clears the other channel, and
            // FadeIn plays the new clip there. With A playing, A fades to 0 while B rises from 0
            // to masterVolume over backgroundMusicFadeTime.
            FadeOut();
            SwapBackgroundChannels();
        }
        // With nothing playing, the clip fades in on the current channel without a swap.
        FadeIn(clip);
    }

    public void PauseBackgroundMusic()
    {
        if (backgroundAudioSource != null && isBackgroundPlaying)
        {
            backgroundAudioSource.Pause();
        }
    }

    public void ResumeBackgroundMusic()
    {
        if (backgroundAudioSource != null)
        {
            backgroundAudioSource.UnPause();
        }
    }

    public void ForceStopBackgroundMusic()
    {
        // Stops immediately, with no fade.
        if (isBackgroundPlaying)
        {
            backgroundAudioSource.Stop();
        }
    }

    public void StopBackgroundMusic()
    {
        if (isBackgroundPlaying)
        {
            FadeOut();
        }
    }

	public void MuteBackgroundMusic()
	{
        if(backgroundAudioSource != null)
        {
            backgroundAudioSource.mute = true;
        }
	}

	public void UnMuteBackgroundMusic()
	{
        if(backgroundAudioSource != null)
        {
            backgroundAudioSource.mute = false;
        }
	}

    protected void FadeOut()
    {
        // Starting a new fade-out halts the previous fade-out coroutine wherever it had got to.
        if (_fadeOutCor != null)
            StopCoroutine(_fadeOutCor);
        _fadeOutCor = StartCoroutine("_FadeOutCor");
    }

    protected IEnumerator _FadeOutCor()
    {
        // The channel is captured on the first run, before any yield, so a later
        // SwapBackgroundChannels does not redirect this fade.
        AudioSource _current = backgroundAudioSource;
        float initVolume = _current.volume;
        float targetVolume = 0f;
        _current.volume = initVolume;

        float _time = 0f;
        while (_time < backgroundMusicFadeTime)
        {
            _time += Time.unscaledDeltaTime;
            // Mathf.Lerp clamps the fraction at 1. With the default 3.5 s, after 1.75 s of
            // unscaled time the volume is half its starting value. Unscaled time keeps fades
            // running while Time.timeScale is 0.
            _current.volume = Mathf.Lerp(initVolume, targetVolume, _time / backgroundMusicFadeTime);
            yield return new WaitForEndOfFrame();
        }

        _current.volume = targetVolume;
        // Stopping at zero leaves this channel idle for the next swap.
        _current.Stop();
    }

    protected void FadeIn(AudioClip clip)
    {
        // The clip is assigned before the coroutine starts, because _FadeInCor plays whatever clip
        // the current channel holds.
        backgroundAudioSource.clip = clip;
        if (_fadeInCor != null)
            StopCoroutine(_fadeInCor);
        _fadeInCor = StartCoroutine("_FadeInCor");
    }

    protected IEnumerator _FadeInCor()
    {
        AudioSource _current = backgroundAudioSource;
        float initVolume = 0;
        // The target is read once at the start; a SetMasterVolume call during the fade is
        // overwritten by the per-frame lerp and the final assignment.
        float targetVolume = masterVolume;
        _current.volume = initVolume;
        // Playback starts at volume 0 and the mute flag is applied right after, so a muted manager
        // keeps the music running silently.
        _current.Play();
        _current.mute = _isMute;

        float _time = 0f;
        while (_time < backgroundMusicFadeTime)
        {
            _time += Time.unscaledDeltaTime;
            _current.volume = Mathf.Lerp(initVolume, targetVolume, _time / backgroundMusicFadeTime);
            yield return new WaitForEndOfFrame();
        }

        _current.volume = targetVolume;
    }

    /// <summary>
    /// The channel being entered is stopped and its clip cleared; the channel being left keeps
    /// fading out.
    /// </summary>
    protected void SwapBackgroundChannels()
    {
        if (backgroundAudioSource == backgroundAudioSourceA)
        {
            backgroundAudioSource = backgroundAudioSourceB;
            if (backgroundAudioSourceB.isPlaying)
                backgroundAudioSourceB.Stop();
            backgroundAudioSourceB.clip = null;
        }
        else
        {
            backgroundAudioSource = backgroundAudioSourceA;
            if (backgroundAudioSourceA.isPlaying)
                backgroundAudioSourceA.Stop();
            backgroundAudioSourceA.clip = null;
        }
    }
	#endregion

	#region Voices

    /// <summary>
    /// Requires voicesAudioSource to be assigned.
    /// </summary>
    public bool isVoicesPlaying
    {
        get
        {
            return voicesAudioSource.isPlaying;
        }
    }

    public bool isVoicesActive
    {
        get
        {
            return _isVoicesActive;
        }
        set
        {
            _isVoicesActive = value;
        }
    }

    public void PlayVoices(AudioClip clip, float volume, float pitch)
    {
        if (clip == null) return;
        // A voice already playing is not interrupted, and the new clip is dropped. Volume and
        // pitch are scaled by the master values; for example, masterVolume 0.8 with volume 0.5
        // gives 0.4.
        if (isVoicesActive && !isVoicesPlaying)
        {
            voicesAudioSource.clip = clip;
            voicesAudioSource.volume = masterVolume * volume;
            voicesAudioSource.pitch = masterPitch * pitch;
            voicesAudioSource.Play();
            voicesAudioSource.mute = isMute;
        }
    }

    public void ForceVoicesVolume(float volume)
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.volume = volume;
        }
    }

    public void SetVoicesVolume(float volume, float time)
    {
        _voicesTargetVolume = volume;
        // Zero or negative time sets the volume at once. A positive time restarts the coroutine
        // started by name, which is why StopCoroutine uses the same string.
        if (time > 0)
        {
            StopCoroutine("_SetVoicesVolumeCor");
            StartCoroutine("_SetVoicesVolumeCor", time);
        }
        else
        {
            ForceVoicesVolume(volume);
        }
    }

    protected IEnumerator _SetVoicesVolumeCor(float time)
    {
        _isVoicesFading = true;
        float _t = 0;
        // The fade starts from the current volume, so a restarted fade carries on from wherever
        // the previous one left off.
        float _v = voicesAudioSource.volume;

        while (_t < time)
        {
            _t += Time.unscaledDeltaTime;
            // Example: from 1 to 0 over 2 s, after 0.5 s of unscaled time the volume is 0.75.
            voicesAudioSource.volume = Mathf.Lerp(_v, _voicesTargetVolume, _t/time);
            yield return new WaitForEndOfFrame();
        }

        voicesAudioSource.volume = _voicesTargetVolume;

        yield return new WaitForEndOfFrame();

        _isVoicesFading = false;
    }

    public void PauseVoices()
    {
        if (voicesAudioSource != null && isVoicesPlaying)
        {
            voicesAudioSource.Pause();
        }
    }

    public void ResumeVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.UnPause();
        }
    }

    public void StopVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.Stop();
        }
    }

    public void MuteVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.mute = true;
        }
    }

    public void UnMuteVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.mute = false;
        }
    }
    /// <summary>
    /// Stops playback and drops the clip but keeps the source for later PlayVoices calls.
    /// </summary>
    public void FreeVoicesResources()
    {
        if (voicesAudioSource != null)
        {
            StopVoices();
            voicesAudioSource.clip = null;
        }
    }
	#endregion
    #region Free
    /// <summary>
    /// Groups are matched by GameObject name, which for groups built in Awake is their config id.
    /// Voices are freed unless AudioGroupConst.AUDIOGROUP_VOICES is among the ignored ids; with no
    /// arguments every group and the voices are freed.
    /// </summary>
    public void FreeResourcesIgnore(params string[] ignoreIds)
    {
        for (int i = 0; i < audioGroups.Count; i++)
        {
            if (!ignoreIds.Contains(audioGroups[i].name))
            {
                audioGroups[i].FreeResources();
            }
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            if (!ignoreIds.Contains(privateAudioGroups[i].name))
            {
                privateAudioGroups[i].FreeResources();
            }
        }

        if (!ignoreIds.Contains(AudioGroupConst.AUDIOGROUP_VOICES))
        {
            FreeVoicesResources();
        }
    }

    /// <summary>
    /// Opposite selection to FreeResourcesIgnore: only the named groups are freed, plus voices when
    /// the voices constant is listed; with no arguments nothing is freed.
    /// </summary>
    public void FreeResources(params string[] groupIds)
    {
        for (int i = 0; i < audioGroups.Count; i++)
        {
            if (groupIds.Contains(audioGroups[i].name))
            {
                audioGroups[i].FreeResources();
            }
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            if (groupIds.Contains(privateAudioGroups[i].name))
            {
                privateAudioGroups[i].FreeResources();
            }
        }

        if (groupIds.Contains(AudioGroupConst.AUDIOGROUP_VOICES))
        {
            FreeVoicesResources();
        }
    }
    #endregion
}
