/*
 * Handles a payment card dropped on the zone. The card is parked at the placeholder and its
 * dragging is turned off. Next, the hand plays "outPay" and the pad buttons are enabled.
 * creditCardToMachine is a coroutine path that instead animates the card into the machine, waits
 * for the animation to end, and then starts the pad sequence.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using com.CYNORIX.GameManagerFramework.Base;

public class CustomersDraggableCardZone : ActionZone
{
    CustomersScene scene;
    CustomersBaseState state;

    public GameObject card;

    public GameObject Numbers;

    public CreditCardPadController padController;

    public Transform CardFather;

    public Animator PayHand;

    public Transform cardPlaceholder;
    
    bool isFirstTime =true;

    protected override void DoAction(ActionObject actionObject)
    {
        base.DoAction(actionObject);

        if (GetScene().GetSceneHelpManager() != null){
            GetScene().GetSceneHelpManager().Stop();
        }

        GetHelpInChildrenList();

        if(cardPlaceholder){
            // The card is reparented keeping its world position, then snapped exactly onto the
            // placeholder.
            card.transform.SetParent(cardPlaceholder, true);
            card.transform.position = cardPlaceholder.position;
        }

        
        (actionObject as ActionObjectDrag).enabled = false;


        PayHand.Play("outPay", 0);
        padController.activateButtons();

        // Later drops re-enable the buttons but do not restart the pad sequence; only the first
        // drop starts it.
        if(isFirstTime)
        {
            isFirstTime = false; 
            padController.GetComponent<CreditCardPadController>().startSequence();
        }
    }

    public IEnumerator creditCardToMachine(ActionObject actionObject){

        GetHelpInChildrenList();

        Animator cardAnimator = null;
        cardAnimator = actionObject.gameObject.GetComponent<Animator>();

        actionObject.transform.SetParent(CardFather);
        cardAnimator.Play("machine", 0);

        PayHand.Play("outPay", 0);

        // The buttons and sequence start only after the "machine" animation has finished.
        yield return StartCoroutine(cardAnimator.WhilePlaying("machine", 0, 1));
        padController.activateButtons();

        padController.GetComponent<CreditCardPadController>().startSequence();
    }

    private CustomersScene GetScene()
    {
        if(scene == null)
            scene = SingletonGameObject<GameManager>.Instance.currentScene as CustomersScene;
        return scene;
    }


}
