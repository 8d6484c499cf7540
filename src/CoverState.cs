/*
 * Runs the cover-cleaning step of the scene. On entry it rebuilds the main tool scroll from the
 * tool group named by this state's id, animates the cover in, plays audio and adds an audio layer.
 * It finishes once the "cleaner" progress list is empty. On finish it resets dragging slots on the
 * second scroll and plays the glass fade-out.
 */
using UnityEngine;

public class CoverState : SceneStateBase {
	private EscaparateScene _sceneRef;

    private AudioManagerPerScene audioLayer;

    [RedNull]
    public Animator glassAnimator;
    public static readonly string ANIMATION_GLASS_DOOUT = "Pixel_Opaco_FadeOut";

    public override void InitState()
    {
        base.InitState();

        _sceneRef = (EscaparateScene)gameData;
        // The state id is used as the tool group id, here for the main scroll.
        _sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim1(stateId, _sceneRef.dynamicSetup.toolScroll);
        _sceneRef.dynamicSetup.CoverDoIn();

        _sceneRef.PlayAudio("Escaparate_Cover");
        audioLayer = _sceneRef.GetAudioManagerPerScene();
        audioLayer.AddAudioLayer();
    }
	
	public override void UpdateState(){

        if (_sceneRef == null)
        {
            Debug.LogWarning("[TShirtState] _sceneRef == NULL");
            return;
        }

        // The count falls as each stain reports its parent slot through OnActionZoneDoAction.
        if (_sceneRef.GetProgressCount("cleaner") == 0)
        {
			stateFinished= true;
		}
	}

    private void OnDestroy()
    {
        _sceneRef = null;
    }

    public override void FinishState()
    {
        base.FinishState();

        _sceneRef.dynamicSetup.toolScroll1.ResetOnDragActionObjects();

        // The reference is cleared before the glass animation plays, and the animation does not
        // use it.
        _sceneRef = null;

        glassAnimator.Play(ANIMATION_GLASS_DOOUT, 0);
    }
}
