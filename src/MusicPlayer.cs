using UnityEngine;
using System.Collections;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// 
///	MusicPlayer has two audioSources so that it can change the song with a fade effect.
/// 
/// One of the audioSources is the currentAudioSource, the other is in stand by for the next song to be played with its fade in effect.
/// 
/// If PlayMusic(Music song) is done before the current song has finished the current music will play its last seconds fading out,
/// while the new song will start playing and fading in.
/// 
/// </summary>

public class MusicPlayer : ScenePlugSingleton<MusicPlayer>
{
    //We have two audiosources to be able to fade in and out and stop one while we need the other.
    public AudioSource audioSourceA;
    public AudioSource audioSourceB;

    /// <summary>
    /// The source that volume changes, pause and the next fade-in act on. It starts as audioSourceA
    /// and alternates on each swap.
    /// </summary>
    protected AudioSource audioSourceCurrent;

    protected bool isPlaying
    {
        get
        {
            // This reads only the current source, so a song still fading out on the other source
            // does not count as playing.
            return audioSourceCurrent.isPlaying;

        }
    }

    protected bool isPause;

    protected bool isFadingIn;
    protected bool isFadingOut;

    public float fadeInSeconds = 1.0f;
    public float fadeOutSeconds = 1.0f;

    protected float targetVolume;

    protected float audioTime;


    protected override void OnGameInit()
    {
        base.OnGameInit();

        // Both sources start silent. Volume is raised only by a fade-in or a volume change.
        audioSourceA.volume = 0;
        audioSourceB.volume = 0;

        targetVolume = SingletonGameObject<Persistence>.Instance.musicVolume;

        audioSourceCurrent = audioSourceA;

        // Volume changes from Persistence apply immediately, even in the middle of a fade. The
        // running fade-in loop then overwrites the value on its next frame.
        SingletonGameObject<Persistence>.Instance.OnMusicVolumeChange += VolumeChanged;
    SingletonGameObject<GameManager>.Instance.OnPause += Paused;

	}

    protected void SetVolume(float volume)
    {
        VolumeChanged(volume);
    }

    protected void VolumeChanged(float ratio)
    {
        targetVolume = ratio;

        // Only the current source is changed, and a source that is fading out keeps its own ramp.
        audioSourceCurrent.volume = targetVolume;
    }

    public void StopMusic ()
	{
		if(isPlaying)
		{
            fadeOut();
		}
	}

    public void Pause()
    {
        if (isPlaying)
        {
            if (audioSourceCurrent != null)
            {
                audioSourceCurrent.Pause();
            }

            isPause = true;
        }
    }

    public void Resume()
    {
        if (isPause)
        {

            if (audioSourceCurrent != null)
            {
                audioSourceCurrent.Play();
            }

            isPause = false;
        }
    }

    public void PlayMusic()
    {
            // Replays the clip already assigned to the current source. With no clip assigned,
            // nothing audible plays.
            PlayMusic(audioSourceCurrent.clip);
    }

    public void PlayMusic(AudioClip clip)
    {
            //If the music is playing when new music is pushed then fadeout 
            //current and fade in new one.
            if (isPlaying)
            {
                   // The order matters here. fadeOut captures the current source before the swap,
                   // and fadeIn then uses the other source. For example, A fades out while B fades
                   // in.
                   fadeOut();
                   swapChannels();
                   fadeIn(clip);
            }
            else
            {
                fadeIn(clip);
            }
    }

	//Coroutine to fade out the current song.
	//It has a while that lerps the volume downwards till 0 has been reached but does it over an iteracion of time.
    protected void fadeOut()
    {
        // The coroutine is started by name. StopCoroutine("fadingOut") would cancel every running
        // fade-out at once.
        StartCoroutine("fadingOut");
    }

    protected IEnumerator fadingOut()
    {
        isFadingOut = true;

        AudioSource source = audioSourceCurrent;

        // The fade-out starts from the saved music volume rather than the source's current level,
        // so a source still fading in jumps to that level first.
        float initVolume = SingletonGameObject<Persistence>.Instance.musicVolume;
        float endVolume = 0;

        // Unscaled time lets fades complete while timeScale is 0. For example, with fadeOutSeconds
        // 1 and the clock at 10, volume reaches 0 at 11.
        float initTime = Time.unscaledTime;
        float endTime = initTime + fadeOutSeconds;

        source.volume = initVolume;

        while (Time.unscaledTime < endTime)
        {
            float ratio = Mathf.InverseLerp(initTime, endTime, Time.unscaledTime);
            source.volume = Mathf.Lerp(initVolume, endVolume, ratio);
            yield return new WaitForEndOfFrame();
        }

        // Setting the end value after the loop ensures the exact final volume, since the last
        // frame's ratio is usually below 1.
        source.volume = endVolume;
        source.Stop();

        isFadingOut = false;
    }

    //Coroutine to fade in the new song.
    //It has a while that lerps the volume upwards until the target volume has been reached but does it over an iteracion of time.
    protected void fadeIn(AudioClip clip)
    {
        audioSourceCurrent.clip = clip;
        StartCoroutine("fadingIn");
    }

    protected IEnumerator fadingIn()
    {
        isFadingIn = true;

        // The source is captured once, so a later swapChannels does not redirect this fade.
        AudioSource source = audioSourceCurrent;

        float initVolume = 0;

        float initTime = Time.unscaledTime;
        float endTime = initTime + fadeInSeconds;

        source.volume = initVolume;

        source.Play();

        while (Time.unscaledTime < endTime)
        {
            float ratio = Mathf.InverseLerp(initTime, endTime, Time.unscaledTime);
            // targetVolume is read on every frame, so a volume change during the fade moves its
            // end point.
            source.volume = Mathf.Lerp(initVolume, targetVolume, ratio);
            yield return new WaitForEndOfFrame();
        }

        source.volume = targetVolume;

        isFadingIn = false;
    }

    protected void Paused(bool paused)
    {
    }


    //Checking what audiosource is on for the coroutines. Changes to the other.
    protected void swapChannels()
    {
        if (audioSourceCurrent == audioSourceA)
        {
            audioSourceCurrent = audioSourceB;
        }
        else
        {
            audioSourceCurrent = audioSourceA;
        }
    }
}
