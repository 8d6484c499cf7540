/*
 * Opening state of the customer scene. It plays the intro audio and the entry clips of the hands,
 * the bought item and the box. When the hands' clip ends, it moves the scene to the next state, so
 * leaving is driven by that clip.
 */
using System.Collections;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class InitialState : CustomersBaseState
{
    private CustomersScene _sceneRef;

    private CustomersScene scene;

    public Animator Hands;
    public Animator itemComprado;
    public Animator Box;

    public override void InitState()
    {
        base.InitState();
        _sceneRef = (CustomersScene)gameData;
        StartCoroutine("EntryHands");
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
        _sceneRef = null;
    }

    public IEnumerator EntryHands()
    {
        if (scene == null)
        {
            // The scene is taken from GameManager.currentScene rather than from gameData.
            scene = (CustomersScene)GameManager.Instance.currentScene;
        }
        _sceneRef.PlayAudio("Customers_Init");
        Hands.Play("entry", 0);
        itemComprado.Play("entry", 0);
        Box.Play("entry", 0);

        IEnumerator _coroutine = AnimatorExtensions.WhilePlaying(Hands, "entry", 0);
        yield return this.StartCoroutine(_coroutine);
        // The next state is read from whichever state is current when the clip ends.
        scene.ChangeSceneState( (scene.currentState as CustomersBaseState).nextStateCustomers);
    }
}
