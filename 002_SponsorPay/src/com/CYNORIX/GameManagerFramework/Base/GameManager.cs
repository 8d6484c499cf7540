using System.Collections;
using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
	/// <summary>
	/// Loads the levels and drives their start: the hooks before unloading, the level load, the
	/// BeforeInitLevel event, the scene's Init, then the hooks after init. Also relays the
	/// application's pause.
	/// </summary>
	public class GameManager : SingletonGameObject<GameManager>
	{
		public delegate void OnPauseDelegate(bool paused);
		public delegate void BeforeInitLevelDelegate(BaseScene scene);

		public event OnPauseDelegate OnPause;
		public event BeforeInitLevelDelegate BeforeInitLevel;

		public readonly CoroutineHookList AfterInitLevelCoroutine = new CoroutineHookList();
		public readonly CoroutineHookList BeforeUnloadLevelCoroutine = new CoroutineHookList();

		public BaseScene currentScene;
		public bool isLoading;
		public bool showLoading;

		private bool _paused;

		public bool Paused
		{
			get { return _paused; }
		}

		public override void Initialize()
		{
			// The level the game starts in was loaded by the engine, not through LoadLevel.
			StartCoroutine(InitLevel());
		}

		public void LoadLevel(string sceneName)
		{
			StartCoroutine(LoadLevelCoroutine(sceneName));
		}

		private IEnumerator LoadLevelCoroutine(string sceneName)
		{
			isLoading = true;
			yield return StartCoroutine(BeforeUnloadLevelCoroutine.Run());
			currentScene = null;
			Application.LoadLevel(sceneName);
			while (Application.loadedLevelName != sceneName)
			{
				yield return null;
			}
			yield return StartCoroutine(InitLevel());
		}

		private IEnumerator InitLevel()
		{
			isLoading = true;
			// Lets every object of the new level wake and start first.
			yield return null;
			currentScene = FindObjectOfType<BaseScene>();
			if (currentScene != null)
			{
				if (BeforeInitLevel != null)
				{
					BeforeInitLevel(currentScene);
				}
				currentScene.Init();
				yield return StartCoroutine(AfterInitLevelCoroutine.Run());
			}
			isLoading = false;
			showLoading = false;
		}

		protected void OnApplicationPause(bool paused)
		{
			_paused = paused;
			if (OnPause != null)
			{
				OnPause(paused);
			}
		}
	}
}
