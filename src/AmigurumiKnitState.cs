/*
 * Scene state that completes once the Amigurumi scene's action zone reports the knit as finished;
 * the scene reference is taken in InitState and released in FinishState.
 */
using com.CYNORIX.GameManagerFramework.Base;
using SimpleInputNamespace;
using UnityEngine;

public class AmigurumiKnitState : SceneStateBase
{
    private AmigurumiScene _sceneRef;

    public override void InitState()
    {
        base.InitState();

        _sceneRef = (AmigurumiScene) SingletonGameObject<GameManager>.Instance.currentScene; // get the scene as a ref to perform some operations later on
    }

    public override void UpdateState()
    {
        if (_sceneRef == null)
        {
            Debug.LogWarning("[KnitState] _sceneRef == NULL");
            return;
        }
        // Polled from AmigurumiScene.OnActionZoneDoAction, which moves to the next state once
        // stateFinished is set.
        if (_sceneRef.dynamicSetup.actionZone.IsKnitFinished())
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
