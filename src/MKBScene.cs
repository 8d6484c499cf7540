using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// The base of every playable scene: going home and switching all of its UI on and off.
/// </summary>
public class MKBScene : Scene
{
	public float endSceneTime = 3f;
	public Transform canvasEndScenePlaceholder;
	// The store pop-up the menu's Shop button opens in this scene.
	public PurchasePopupDefs scenePopUp;
	public SceneHelpManager sceneHelpManager;
	public AudioManagerPerScene audioManagerPerScene;

	public string sceneName
	{
		get { return Application.loadedLevelName; }
	}

	/// <summary>
	/// Remembers this scene for Home, which restores its scroll to the station last visited.
	/// </summary>
	public override void Init()
	{
		base.Init();
		if (sceneName != ScenesDefinitions.MENU_HOME)
		{
			PersistenceManager.HOME_LAST_SCENE = sceneName;
		}
		// The ads schedule starts over with each scene.
		if (SingletonGameObject<AdsManager>.exists)
		{
			SingletonGameObject<AdsManager>.Instance.OnSceneStart(sceneName);
		}
	}

	// The chain of steps: a scene either starts in currentState as set up (the knit scenes call
	// currentState.InitState() in Init) or enters initState through ChangeSceneState.
	public SceneStateBase initState;
	public SceneStateBase currentState;

	/// <summary>
	/// How many states the scene has finished and left.
	/// </summary>
	public int stateCount { get; private set; }

	/// <summary>
	/// Finishes the current state, if any, then makes s current and starts it.
	/// </summary>
	public virtual void ChangeSceneState(SceneStateBase s)
	{
		if (currentState != null)
		{
			currentState.FinishState();
			stateCount++;
		}
		currentState = s;
		if (currentState != null)
		{
			// The states that cast gameData (the shop window's and the customers') get the scene.
			currentState.gameData = this;
			currentState.InitState();
		}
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

	public SceneHelpManager GetSceneHelpManager()
	{
		return sceneHelpManager;
	}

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
