/*
 * Runs the ribbon step. It swaps the tool scroll to this state's tool group, plays its audio, adds
 * an audio layer, and finishes when the scene's progress list for this id is empty.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class RibbonState : CustomersBaseState
{
    private CustomersScene _sceneRef;
    private AudioManagerPerScene audioLayer;

    public GameObject ribbonFinal;


    public override void InitState()
    {
        base.InitState();
        _sceneRef = (CustomersScene)gameData;
        _sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim(stateId);
        _sceneRef.PlayAudio("Customers_Ribbon");

        audioLayer = _sceneRef.GetAudioManagerPerScene();
        audioLayer.AddAudioLayer();
    }

    public override void RestartState()
    {
        base.RestartState();
        // FinishState nulls the reference, and without it UpdateState would only log and return,
        // so a restart reads it again.
        _sceneRef = (CustomersScene)gameData;
    }

    public override void UpdateState()
    {
        if (_sceneRef == null)
        {
            Debug.LogWarning("[TissuePaperStateState] _sceneRef == NULL");
            return;
        }
        if (_sceneRef.GetProgressCount(stateId) == 0)
        {
            stateFinished = true;
        }
    }

    public override void FinishState()
    {
        // The final ribbon is shown and the payment audio played before the reference is cleared.
        ribbonFinal.SetActive(true);
        _sceneRef.PlayAudio("Customers_Pay");
        base.FinishState();
        _sceneRef = null;
    }
}
