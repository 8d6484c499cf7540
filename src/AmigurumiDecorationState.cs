/*
 * Scene state for decoration: on entry it prepares the decoration setup and listens for pattern
 * changes from the action zone. The first pattern change marks the state finished. FinishState
 * resets the scene and removes the handler.
 */
using UnityEngine;

public class AmigurumiDecorationState : SceneStateBase 
{
	private AmigurumiScene _sceneRef;

	public override void InitState()
	{
		base.InitState ();
		_sceneRef = (AmigurumiScene)com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<com.CYNORIX.GameManagerFramework.Base.GameManager>.Instance.currentScene;

		_sceneRef.dynamicSetup.PrepareDecorationSetup ();

		// Removed in FinishState, so the handler does not outlive the state.
		_sceneRef.dynamicSetup.actionZone.OnPatternChangedEvent += OnPatternChanged;
	}

	public override void FinishState ()
	{
		base.FinishState ();

		_sceneRef.ResetScene ();

		_sceneRef.dynamicSetup.actionZone.OnPatternChangedEvent -= OnPatternChanged;

		_sceneRef = null;
	}

	void OnPatternChanged (ActionObject patternObject)
	{
		stateFinished = true;
	}
}
