/*
 * State for the decoration phase. On init it prepares the decoration setup and listens for pattern
 * changes on the action zone. The first pattern change marks the state finished. On finish it
 * resets the scene and unsubscribes.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

public class CrossStitchDecorationState : SceneStateBase {
	private CrossStitchScene _sceneRef;

	#region Public Methods

	public override void InitState() {

		base.InitState();

		_sceneRef = (CrossStitchScene) SingletonGameObject<GameManager>.Instance.currentScene;
		_sceneRef.dynamicSetup.PrepareDecorationSetup();

		_sceneRef.dynamicSetup.actionZone.OnPatternChangedEvent += OnPatternChanged;
	}

	public override void FinishState() {

		base.FinishState();

		_sceneRef.ResetScene();
		// Unsubscribing happens before _sceneRef is cleared, since the action zone is reached
		// through it.
		_sceneRef.dynamicSetup.actionZone.OnPatternChangedEvent -= OnPatternChanged;

		_sceneRef = null;
	}

	private void OnPatternChanged(ActionObject patternObject) {

		stateFinished = true;
	}
	#endregion

	#region Private and Protected Methods

	#endregion

}
