/*
 * State for the knitting phase. Each UpdateState call, which CrossStitchScene makes after an
 * action-zone action, checks whether knitting is finished and then marks the state finished.
 */
using UnityEngine;

using com.CYNORIX.GameManagerFramework.Base;

public class CrossStitchKnitState : SceneStateBase {

	CrossStitchScene _sceneRef;

	public override void InitState() {

		base.InitState();

		_sceneRef = (CrossStitchScene) SingletonGameObject<GameManager>.Instance.currentScene;
	}

	public override void UpdateState() {

		if (_sceneRef == null) {

			Debug.LogWarning("[KnitState] _sceneRef == NULL");
			return;
		}

		if (_sceneRef.dynamicSetup.actionZone.IsKnitFinished()) {

			stateFinished = true;
		}
	}

	public override void FinishState() {

		base.FinishState();

		_sceneRef = null;
	}
}
