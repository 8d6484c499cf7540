/*
 * Stores settings in PlayerPrefs under keys built from appId, a dot and a key name. Getters fall
 * back to defaults when a key is absent, and booleans are stored as 1 or 0. The music and SFX
 * volume setters always save but raise their change events only when the value differs from what
 * the getter returned.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using System;

public class Persistence : ScenePlugSingleton<Persistence>
{
    /// <summary>
    /// Every key is appId + "." + name; changing appId leaves earlier saved values unread.
    /// </summary>
    protected static readonly string appId = "com.rensarex.pom2025";
    protected static readonly string notFirstTimeKey = "notFirstTime";
    protected static readonly string musicVolumeKey = "musicVolume";
    protected static readonly string narrationVolumeKey = "narrationVolume";
    protected static readonly string sfxVolumeKey = "sfxVolume";
    protected static readonly string haveSceneKey = "haveScene";
    protected static readonly string showedUnlockedLogKey = "showedUnlockedLogKey";
    protected static readonly string havePlayedKey = "havePlayed";
    protected static readonly string showedEndingScreenKey = "showedEndingScreen";
    protected static readonly float musicVolumeDefault = 0.5f;
    protected static readonly float narrationVolumeDefault = 1;
    protected static readonly float sfxVolumeDefault = 1;

    public event Action<float> OnSFXVolumeChange;
    public event Action<float> OnNarrationVolumeChange;
    public event Action<float> OnMusicVolumeChange;

    public bool showedEndingScreen
    {
        get
        {
            if (PlayerPrefs.HasKey(appId + "." + showedEndingScreenKey))
            {
                return GetBool(appId + "." + showedEndingScreenKey);
            }
            else
            {
                return false;
            }
        }
        set
        {
            SetBool(appId + "." + showedEndingScreenKey, value);
        }
    }

    public bool notFirstTime
    {
        get
        {
            if (PlayerPrefs.HasKey(appId + "." + notFirstTimeKey))
            {
                return GetBool(appId + "." + notFirstTimeKey);
            }
            else
            {
                return false;
            }
        }
        set
        {
            SetBool(appId + "." + notFirstTimeKey, value);
        }
    }

    public float musicVolume
    {
        get
        {
            if (PlayerPrefs.HasKey(appId + "." + musicVolumeKey))
            {
                return PlayerPrefs.GetFloat(appId + "." + musicVolumeKey);
            }
            else
            {
                return musicVolumeDefault;
            }
        }

        set
        {
            // Listeners are notified after the value is saved, so a handler that reads
            // musicVolume sees the new value. Setting an equal value saves without notifying.
            bool changed = musicVolume != value;
            // The comparison runs against the getter, so an unsaved default counts. On a fresh
            // install, setting 0.5 saves but raises no event, while setting 0.8 raises
            // OnMusicVolumeChange(0.8).
            PlayerPrefs.SetFloat(appId + "." + musicVolumeKey, value);
            if (changed)
            {
                if (OnMusicVolumeChange != null)
                {
                    OnMusicVolumeChange(value);
                }
            }
          
        }
    }

    public float sfxVolume
    {
        get
        {
            if (PlayerPrefs.HasKey(appId + "." + sfxVolumeKey))
            {
                return PlayerPrefs.GetFloat(appId + "." + sfxVolumeKey);
            }
            else
            {
                return sfxVolumeDefault;
            }
        }

        set
        {
            // Same pattern with a default of 1, so a first set to 1 raises nothing.
            bool changed = sfxVolume != value;
            PlayerPrefs.SetFloat(appId + "." + sfxVolumeKey, value);
            if (changed)
            {
                if (OnSFXVolumeChange != null)
                {
                    OnSFXVolumeChange(value);
                }
            }

        }
    }

    /// <summary>
    /// Only a stored 1 reads as true; a missing key gives GetInt's default of 0, so it reads as
    /// false.
    /// </summary>
    private static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name) == 1 ? true : false;
    }

    private static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }
}
