/*
 * Scene state for the toys step, following the same pattern as the hats step. Init rebuilds the
 * scroll for stateId and adds an audio layer, and the state finishes when the scene's progress
 * count for that id reaches zero.
 */
using UnityEngine;

public class ToysState : SceneStateBase {

	private EscaparateScene _sceneRef;
	private AudioManagerPerScene audioLayer;

	// Use this for initialization
	public override void InitState () {
		base.InitState();

		// The cast needs gameData to be set to the EscaparateScene before InitState runs.
		_sceneRef = (EscaparateScene)this.gameData;

		_sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim(this.stateId);

		audioLayer = _sceneRef.GetAudioManagerPerScene();
		audioLayer.AddAudioLayer();
	}
	
	public override void UpdateState () {
		
		if(_sceneRef == null) {
			Debug.LogWarning("[HatsState] _sceneRef == NULL");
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
