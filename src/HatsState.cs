/*
 * Scene state for the hats step. On init it rebuilds the scroll for its stateId and adds an audio
 * layer; it reports finished once the scene's progress count for that id reaches zero.
 */
using UnityEngine;

public class HatsState : SceneStateBase {

	private EscaparateScene _sceneRef;
	private AudioManagerPerScene audioLayer;

	// Use this for initialization
	public override void InitState () {
		base.InitState();

		// gameData must already hold the EscaparateScene when InitState runs.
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
