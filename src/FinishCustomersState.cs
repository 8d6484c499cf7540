/*
 * Ends the customer scene. On entry it plays the bag's entry clip, waits for it to end, waits
 * timeToWinGame more seconds, and then calls the scene's WinGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class FinishCustomersState : CustomersBaseState
{
    public GameObject particlesParent;
    public float timeToWinGame;
    private CustomersScene _sceneRef;
    public GameObject bolsa;

    public override void InitState()
    {
        base.InitState();

        _sceneRef = (CustomersScene)gameData;

        StartCoroutine("FinishScene");

    }

    private IEnumerator FinishScene()
    {
        Animator bagAnimator = null;
        bagAnimator = bolsa.GetComponent<Animator>();
        bagAnimator.Play("entry", 0);
        yield return this.StartCoroutine(AnimatorExtensions.WhilePlaying(bagAnimator, "entry", 0));

        // This delay is measured in seconds and starts only after the bag clip ends.
        yield return new WaitForSeconds(timeToWinGame);

        _sceneRef.WinGame();
    }

}
