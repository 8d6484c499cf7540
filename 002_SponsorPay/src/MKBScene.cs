using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// The base of every playable scene: going home and switching all of its UI on and off.
/// </summary>
public class MKBScene : Scene
{
	public float endSceneTime = 3f;
	public Transform canvasEndScenePlaceholder;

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

	protected virtual void SetupPotentialPurchase() {}
}
