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
		// Counts the loads, so that the start of a level a newer load replaced is dropped.
		private int _loads;
		private bool _levelLoaded;

		public bool Paused
		{
			get { return _paused; }
		}

		public override void Initialize()
		{
			// The level the game starts in was loaded by the engine, not through LoadLevel.
			StartCoroutine(InitLevel(_loads));
		}

		public void LoadLevel(string sceneName)
		{
			_loads++;
			StartCoroutine(LoadLevelCoroutine(sceneName, _loads));
		}

		private IEnumerator LoadLevelCoroutine(string sceneName, int load)
		{
			isLoading = true;
			yield return StartCoroutine(BeforeUnloadLevelCoroutine.Run());
			currentScene = null;
			_levelLoaded = false;
			Application.LoadLevel(sceneName);
			while (!_levelLoaded)
			{
				if (load != _loads)
				{
					yield break;
				}
				yield return null;
			}
			yield return StartCoroutine(InitLevel(load));
		}

		private IEnumerator InitLevel(int load)
		{
			isLoading = true;
			// Lets every object of the new level wake and start first.
			yield return null;
			if (load != _loads)
			{
				yield break;
			}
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

		private void OnLevelWasLoaded(int level)
		{
			_levelLoaded = true;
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
