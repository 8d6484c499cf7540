/*
 * Fixed-size set of AudioSources handed out in least-recently-used order. GetAudioSource prefers
 * an idle source, falls back to the one handed out longest ago, and moves whichever it returns to
 * the back of the list. FreeResources stops the sources and clears their clips but keeps them for
 * reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourcePool
{
    private LinkedList<AudioSource> audioSources;

    public AudioSourcePool(int _maxsounds, GameObject _parent, bool createAsSeparateGameObjects, AudioSource _refAudioSource = null)
    {
        audioSources = new LinkedList<AudioSource>();

        for (int i = 0; i < _maxsounds; i++)
        {
            GameObject newGo;
            // With separate GameObjects, each source gets a child named by its index at the
            // parent's position; otherwise all sources sit on the parent itself.
            if (createAsSeparateGameObjects)
            {
                newGo = new GameObject("AudioSource_" + i);
                newGo.transform.position = _parent.transform.position;
                newGo.transform.SetParent(_parent.transform);
            }
            else
            {
                newGo = _parent;
            }

            AudioSource _audioSource = newGo.AddComponent(typeof(AudioSource)) as AudioSource;
            if (_refAudioSource != null)
            {
                // ComponentUtils copies values from the reference source into the new one,
                // receiving a list of three property names, and its result replaces the new source
                // reference.
                _audioSource = ComponentUtils.CopyComponentValues(_refAudioSource, _audioSource, new List<string>(new string[]
                {
                    "minVolume",
                    "maxVolume",
                    "rolloffFactor"
                }));
            }

            audioSources.AddLast(_audioSource);
        }
    }

    public AudioSource GetAudioSource()
    {
        AudioSource _result = null;

        foreach (var item in audioSources)
        {
            if (!item.isPlaying)
            {
                _result = item;
                break;
            }
        }

        // All sources are busy, so the head of the list is taken. For example, with [a, b, c] all
        // playing this returns a and leaves [b, c, a]. A pool of size zero has no head, so the
        // pool needs a size of at least one.
        if (_result == null)
        {
            _result = audioSources.First.Value;
        }

        audioSources.Remove(_result);
        audioSources.AddLast(_result);

        return _result;
    }

    public void FreeResources()
    {
        if(audioSources == null)
        {
            return;
        }
        foreach (var item in audioSources)
        {
            // Destroyed sources compare equal to null and are skipped.
            if (item != null)
            {
                if(item.isPlaying)
                {
                    item.Stop();
                }
                item.clip = null;
            }
        }
    }

    public LinkedList<AudioSource> GetPool()
    {
        return audioSources;
    }
}
