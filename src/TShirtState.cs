/*
 * Scene state for the shirt step. On init it rebuilds the scroll for its stateId and plays the
 * "Escaparate_Init" audio; it finishes once the scene's progress count for that id reaches zero.
 */
using UnityEngine;

public class TShirtState : SceneStateBase {
	
	private EscaparateScene _sceneRef;

	// Use this for initialization
	public override void InitState () {
		base.InitState();

		_sceneRef = (EscaparateScene)this.gameData;

		_sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim(this.stateId);

		_sceneRef.PlayAudio("Escaparate_Init");
	}
	
	public override void UpdateState () {

		// After FinishState the reference is null, so further updates only log.
		if(_sceneRef == null) {
			Debug.LogWarning("[TShirtState] _sceneRef == NULL");
			return;
		}

		if(_sceneRef.GetProgressCount(this.stateId) == 0) {
			this.stateFinished = true;
		}
	}

	public override void FinishState () {
		base.FinishState ();
		_sceneRef  = null;
	}

	void OnDestroy() {
		_sceneRef = null;
	}
	
}
