/*
 * Abstract base for components that play one configured sound. Subclasses override PlayAudio and
 * StopAudio, which do nothing here, and AudioManagerPerScene looks them up by audioId.
 */
using System;
using UnityEngine;

public abstract class PlayAudioBase : CustomMono 
{
    public bool autoStart;
    public bool loop;
    public string audioId = string.Empty;

    [Range(0f, 1f)]
    public float volume = 1;

    [Range(0f, 5f)]
    public float pitch = 1;

    //para que lo pueda hacer el animator...
    protected void PlayAudioFromAnim()
    {
        PlayAudio();
    }

    public virtual void PlayAudio()
    {
    }

    public virtual void StopAudio()
    {
    }
}
