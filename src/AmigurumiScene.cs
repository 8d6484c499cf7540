/*
 * Scene that starts its knitting setup on Init and holds the level's after-init sequence until
 * that setup reports IsSetup. Each action from the action zone advances the scene's state machine.
 * Activating or deactivating the scene also toggles the optional accessories manager, and going
 * home reports the task items done to analytics.
 */
using com.CYNORIX.GameManagerFramework.Base;

public class AmigurumiScene : MKBScene
{
    [RedNull] public AmigurumiSetup dynamicSetup;
    [RedNull] public AdjustableObjectsManager accessoriesManager;

    public override void Init()
    {
        base.Init();
        if (dynamicSetup != null)
        {
            dynamicSetup.InitializeScene();
            // Registered at the front of the after-init coroutine list; the routine removes itself
            // once the setup is ready.
            SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.AddFirst(this.WaitForInitializeScene);
        }

        currentState.InitState();

        // Analytics
        AnalyticsManager.GetInstance().TrackPlayInScene();
    }

    private System.Collections.IEnumerator WaitForInitializeScene()
    {
        while (!dynamicSetup.IsSetup)
        {
            // Polls once per frame until the setup reports ready.
            yield return new UnityEngine.WaitForEndOfFrame();
        }
        SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.RemoveFunc(this.WaitForInitializeScene);
    }

    public void OnActionZoneDoAction()
    {
        // The state checks its finish condition here, and only then is it asked whether it is
        // finished.
        currentState.UpdateState();

        if (currentState.IsFinishedState())
        {
            ChangeSceneState(currentState.nextState);
        }
    }

    public void ResetScene()
    {
        dynamicSetup.ResetSetup();
    }
    
    public override void ActivateAll()
    {
        base.ActivateAll();
        if (accessoriesManager != null)
        {
            accessoriesManager.ActivateAccessories();    
        }
        
    }
    public override void DeactivateAll()
    {
        base.DeactivateAll();
        if (accessoriesManager != null)
        {
            accessoriesManager.DeactivateAccessories();    
        }
        
    }

    public override void GoHome()
    {
        // Stays -1 when no TaskManager is on this object, so analytics receives -1 instead of a
        // count.
        int _taskItemsDone = -1;
        TaskManager _taskManager = GetComponent<TaskManager>();
        if (_taskManager != null)
        {
            _taskItemsDone = _taskManager.GetCurrentTaskItemsDone();
        }
        AnalyticsManager.GetInstance().TrackFinishPlayInScene(AnalyticsEndSceneResultType.NONE, _taskItemsDone);
        base.GoHome();
    }
}
