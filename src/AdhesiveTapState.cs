/*
 * Runs one wrapping step of the customer scene. On entry it swaps the tool scroll to the tool
 * group named by this state's id, plays the step audio, shows firstPlace and adds an audio layer.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class AdhesiveTapState : CustomersBaseState
{
    private CustomersScene _sceneRef; 

    private AudioManagerPerScene audioLayer;

    public override void InitState()
    {
        base.InitState();
        _sceneRef = (CustomersScene)gameData;
        _sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim(stateId);
        _sceneRef.PlayAudio("Customers_Adhesive");
        firstPlace.SetActive(true);

        audioLayer = _sceneRef.GetAudioManagerPerScene();
        audioLayer.AddAudioLayer();

    }

    public override void UpdateState()
    {
        if (_sceneRef == null)
        {
            Debug.LogWarning("[TissuePaperStateState] _sceneRef == NULL");
            return;
        }
        // When no targets remain for this id, the state is marked finished; the scene reads that
        // flag right after calling this method.
        if (_sceneRef.GetProgressCount(stateId) == 0)
        {
            stateFinished = true;
        }
    }

    public override void FinishState()
    {
        base.FinishState();
        _sceneRef = null;

    }
}
