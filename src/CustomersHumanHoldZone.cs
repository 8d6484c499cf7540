/*
 * Each hold zone serves one flap side. On action it moves the matching flap of the current state
 * under finishPlace, then runs a coroutine that plays the flap's "close" animation and waits for
 * it to end. After that it deactivates help and waits until no help is showing. Only then does it
 * notify the scene with this zone's transform, so the scene hears about the side only after the
 * animation and help have finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using com.CYNORIX.GameManagerFramework.Base;

public class CustomersHumanHoldZone : ActionZone
{
    CustomersScene scene;

    public ActionZoneType ActionZoneSide;

    CustomersBaseState state;

    protected override void DoAction()
    {
        base.DoAction();

        if (scene == null)
            scene = (CustomersScene)SingletonGameObject<GameManager>.Instance.currentScene;

        state = scene.currentState as CustomersBaseState;


        // Any ActionZoneType other than these four sides does nothing.
        switch(ActionZoneSide){
            case ActionZoneType.UP:
                state.upImage.transform.SetParent(state.finishPlace.transform);
                // The coroutine is started by name, passing the flap GameObject as its single
                // argument.
                StartCoroutine("HandZonePlaAnimation", state.upImage);
            break;

            case ActionZoneType.DOWN:
                state.downImage.transform.SetParent(state.finishPlace.transform);
                StartCoroutine("HandZonePlaAnimation", state.downImage);
            break;

            case ActionZoneType.LEFT:
                state.leftImage.transform.SetParent(state.finishPlace.transform);
                StartCoroutine("HandZonePlaAnimation", state.leftImage);
            break;

            case ActionZoneType.RIGTH:
                state.rigthImage.transform.SetParent(state.finishPlace.transform);
                StartCoroutine("HandZonePlaAnimation", state.rigthImage);
            break;
        }
    }

    public IEnumerator HandZonePlaAnimation(GameObject side)
    {
        Animator GameObjectAnimator = null;
        GameObjectAnimator = side.GetComponent<Animator>();
        GameObjectAnimator.Play("close", 0);

        yield return StartCoroutine(GameObjectAnimator.WhilePlaying("close", 0, 1));

        DeactivateHelp();
        // One fixed-update wait gives the help deactivation time to update showingHelp before it
        // is polled.
        yield return new WaitForFixedUpdate();

        // Polls once per frame until the inherited showingHelp flag clears.
        while (showingHelp)
        {
            yield return new WaitForEndOfFrame();
        }

        scene.OnActionZoneDoAction(transform);
    }
}
