/*
 * Runs the card-payment step, in the same pattern as the cash step. The full scroll slides out,
 * the card machine comes in, the card plays its entry clip and the hand plays entryPay. The step
 * ends once this state's progress list in the scene is empty, and FinishState hides the card
 * machine.
 */
using System.Collections;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class CreditCardState : CustomersBaseState
{
    private CustomersScene _sceneRef;
    private AudioManagerPerScene audioLayer;

    public GameObject card;
    public GameObject hand;
    public GameObject fullScroll;

    public override void InitState()
    {
        base.InitState();
        _sceneRef = (CustomersScene)gameData;

        StartCoroutine("fullScrollDisappear");

        _sceneRef.dynamicSetup.AppearsCardMachine();
        StartCoroutine(_CardDoIn());
        hand.GetComponent<Animator>().Play("entryPay", 0);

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
        // This has to come before _sceneRef is cleared, because the machine is reached through it.
        _sceneRef.dynamicSetup.DisappearsCardMachine();
        _sceneRef = null;
    }

    public IEnumerator fullScrollDisappear()
    {
        Animator fullScrollAnimator = null;
        fullScrollAnimator = fullScroll.gameObject.GetComponent<Animator>();
        fullScrollAnimator.Play("Do_Out", 0);
        yield return this.StartCoroutine(AnimatorExtensions.WhilePlaying(fullScrollAnimator, "Do_Out", 0));
    }

    public IEnumerator _CardDoIn()
    {
        Animator animator = card.GetComponent<Animator>();
        animator.Play("entry", 0);

        yield return this.StartCoroutine(AnimatorExtensions.WhilePlaying(animator, "entry", 0));

        // Once the entry clip has ended, the Animator is disabled so it no longer drives the card;
        // the card keeps the pose the clip ended on.
        animator.enabled = false;
    }
}
