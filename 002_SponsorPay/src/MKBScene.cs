using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// The base of every playable scene: going home and switching all of its UI on and off.
/// </summary>
public class MKBScene : Scene
{
	public float endSceneTime = 3f;
	public Transform canvasEndScenePlaceholder;
	public AudioManagerPerScene audioManagerPerScene;

	public string sceneName
	{
		get { return Application.loadedLevelName; }
	}

	public virtual void ActivateAll()
	{
		ActivateButtons();
	}

	public virtual void DeactivateAll()
	{
		DeactivateButtons();
	}

	public virtual void GoHome()
	{
		if (!SingletonGameObject<GameManager>.Instance.isLoading)
		{
			DeactivateAll();
			SetupAudioGoHome();
			SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.MENU_HOME);
		}
	}

	protected virtual void SetupAudioGoHome() {}

	/// <summary>
	/// An Inspector value wins; otherwise the scene's own AudioManagerPerScene is looked up, first
	/// under the scene object, then anywhere. Null when the scene has none.
	/// </summary>
	public AudioManagerPerScene GetAudioManagerPerScene()
	{
		if (audioManagerPerScene == null)
		{
			audioManagerPerScene = GetComponentInChildren<AudioManagerPerScene>();
			if (audioManagerPerScene == null)
			{
				audioManagerPerScene = FindObjectOfType<AudioManagerPerScene>();
			}
		}
		return audioManagerPerScene;
	}

	// Unknown ids and scenes without an AudioManagerPerScene play nothing.
	public void PlayAudio(string audioId)
	{
		AudioManagerPerScene audio = GetAudioManagerPerScene();
		if (audio != null)
		{
			audio.PlayAudio(audioId);
		}
	}

	public void StopAudio(string audioId)
	{
		AudioManagerPerScene audio = GetAudioManagerPerScene();
		if (audio != null)
		{
			audio.StopAudio(audioId);
		}
	}

	protected virtual void SetupPotentialPurchase() {}
}
