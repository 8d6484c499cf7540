/*
 * Runs the cash-payment step. On entry it slides the full tool scroll out, brings in the cash
 * machine, and plays the cash and hand entry clips. It finishes when the scene has no progress
 * targets left under this state's id, and leaving the state hides the cash machine again.
 */
using System.Collections;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class CashState : CustomersBaseState
{
    private CustomersScene _sceneRef;
    private AudioManagerPerScene audioLayer;

    public GameObject cash;
    public GameObject hand;
    public GameObject fullScroll;

    public override void InitState()
    {
        base.InitState();
        _sceneRef = (CustomersScene)gameData;

        // The scroll's Do_Out runs as a coroutine, so InitState goes on without waiting for it to
        // end.
        StartCoroutine("fullScrollDisappear");

        _sceneRef.dynamicSetup.AppearsCashMachine();
        cash.GetComponent<Animator>().Play("entry", 0);
        hand.GetComponent<Animator>().Play("EntryOutCash", 0);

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
        if (_sceneRef.GetProgressCount(stateId) == 0)
        {
            stateFinished = true;
        }
    }

    public override void FinishState()
    {
        base.FinishState();
        // This has to come before the next line, because the machine is reached through _sceneRef.
        _sceneRef.dynamicSetup.DisappearsCashMachine();
        _sceneRef = null;
    }

    public IEnumerator fullScrollDisappear()
    {
        Animator fullScrollAnimator = null;
        fullScrollAnimator = fullScroll.gameObject.GetComponent<Animator>();
        fullScrollAnimator.Play("Do_Out", 0);
        yield return this.StartCoroutine(AnimatorExtensions.WhilePlaying(fullScrollAnimator, "Do_Out", 0));

    }
    void OnDestroy()
    {
        _sceneRef = null;
    }
}
