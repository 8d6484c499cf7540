/*
 * Per-scene registry that maps each PlayAudioBase on this object or its children to its audioId,
 * so sounds can be played or stopped by id. It also holds an optional AudioGroupLayered for adding
 * and removing layers. The dictionary is built in Start, the first component with a given id wins,
 * and later duplicates are only logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManagerPerScene : CustomMono 
{
    public AudioGroupLayered audioGroupLayered;

    /// <summary>
    /// Filled in Start; lookups before Start run on a null dictionary.
    /// </summary>
    protected Dictionary<string, PlayAudioBase> audioDict;

    void Start()
    {
        audioDict = new Dictionary<string, PlayAudioBase>();
        
        PlayAudioBase[] _temp = GetComponents<PlayAudioBase>();

        if (_temp != null)
        {
            for (int i = 0; i < _temp.Length; i++)
            {
                if (audioDict.ContainsKey(_temp[i].audioId))
                {
                    Debug.LogWarning(string.Format("[AudioManagerPerScene] PlayAudioBase {0} already exists!!", _temp[i].audioId));
                }
            }
        }

        // GetComponentsInChildren also returns this object's own components, so this pass
        // registers both them and the children's.
        _temp = GetComponentsInChildren<PlayAudioBase>();

        if (_temp != null)
        {
            for (int i = 0; i < _temp.Length; i++)
            {
                if (audioDict.ContainsKey(_temp[i].audioId))
                {
                    Debug.LogWarning(string.Format("[AudioManagerPerScene] PlayAudioBase {0} already exists!!", _temp[i].audioId));
                }
                else
                {
                    audioDict.Add(_temp[i].audioId, _temp[i]);
                }
            }
        }

        // Finds and caches the layered group among the children when none was assigned in the
        // inspector.
        GetAudioLayered();
    }

    public PlayAudioBase GetPlayAudioBase(string audioId)
    {
        // Unknown ids give null, which makes PlayAudio and StopAudio do nothing.
        if(!audioDict.ContainsKey(audioId))
        {
            return null;
        }

        return audioDict[audioId];
    }

    public void PlayAudio(string audioId)
    {
        PlayAudioBase _temp = GetPlayAudioBase(audioId);
        if (_temp != null)
        {
            _temp.PlayAudio();
        }
    }

    public void StopAudio(string audioId)
    {
        PlayAudioBase _temp = GetPlayAudioBase(audioId);
        if (_temp != null)
        {
            _temp.StopAudio();
        }
    }

    public AudioGroupLayered GetAudioLayered()
    {
        if (audioGroupLayered == null)
        {
            audioGroupLayered = GetComponentInChildren<AudioGroupLayered>();  
        }
        return audioGroupLayered;
    }

    public void AddAudioLayer()
    {
        // Uses the field directly, so layers change only once it has been assigned in the
        // inspector or by GetAudioLayered.
        if (audioGroupLayered != null)
        {
            audioGroupLayered.AddLayer();
        }
    }

    public void RemoveAudioLayer()
    {
        if (audioGroupLayered != null)
        {
            audioGroupLayered.RemoveLayer();
        }
    }
}
