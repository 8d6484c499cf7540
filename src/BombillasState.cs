/*
 * Runs the bulb step of the scene. On entry it rebuilds the second tool scroll from the tool group
 * named by this state's id, plays the light audio and adds an audio layer. Each update checks
 * whether the "bombillas" progress list is empty and marks the state finished if so.
 */
using UnityEngine;

public class BombillasState : SceneStateBase {
	private EscaparateScene _sceneRef;
	public EscaparateSetup _sceneSetup;
    private AudioManagerPerScene audioLayer;

    public override void InitState()
    {
        base.InitState();

        _sceneRef = (EscaparateScene)gameData;

        // The state id doubles as the tool group id, so the group configuration needs a group with
        // that name.
        _sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim1(stateId, _sceneSetup.toolScroll1);
        _sceneRef.PlayAudio("Escaparate_Luz");
        audioLayer = _sceneRef.GetAudioManagerPerScene();
        audioLayer.AddAudioLayer();
    }
	
	public override void UpdateState(){

        if (_sceneRef == null)
        {
            Debug.LogWarning("[TShirtState] _sceneRef == NULL");
            return;
        }

        // The list shrinks through EscaparateScene.OnActionZoneDoAction, which removes entries
        // under the current state's id.
        if (_sceneRef.GetProgressCount("bombillas") == 0)
        {
			stateFinished= true;
		}
	}

    public override void FinishState()
    {
        base.FinishState();

        // Resets any slot still being dragged, so no tool stays in a dragging state after the step
        // ends.
        _sceneRef.dynamicSetup.toolScroll1.ResetOnDragActionObjects();

        _sceneRef = null;
    }
}
