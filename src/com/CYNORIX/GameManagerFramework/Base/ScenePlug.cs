using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
	/// <summary>
	/// A per-scene component: OnGameInit once, then OnSceneInit(scene) each time a level is
	/// initialised, before the scene's own Init.
	/// </summary>
	public abstract class ScenePlug : CustomBase
	{
		protected bool initialized;
		protected BaseScene currentScene;
		private bool _subscribed;

		protected override void Awake()
		{
			base.Awake();
			if (!_subscribed)
			{
				_subscribed = true;
				SingletonGameObject<GameManager>.Instance.BeforeInitLevel += OnSceneInit;
				OnGameInit();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (_subscribed && SingletonGameObject<GameManager>.exists)
			{
				SingletonGameObject<GameManager>.Instance.BeforeInitLevel -= OnSceneInit;
			}
		}

		protected virtual void OnGameInit() {}

		protected virtual void OnSceneInit(BaseScene scene)
		{
			currentScene = scene;
			initialized = true;
		}

		protected BaseScene GetCurrentScene()
		{
			return currentScene;
		}
	}
}
