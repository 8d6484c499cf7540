/*
 * Scene controller for cross-stitch. Init starts the dynamic setup and puts a wait coroutine first
 * in the game manager's after-init queue, so it waits until the setup reports IsSetup; then it
 * starts the current state. Actions from the action zone drive the state machine through
 * OnActionZoneDoAction, which updates the state and changes to the next state once it is finished.
 * Accessories follow the activate and deactivate calls, and going home sends analytics with the
 * task items done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class CrossStitchScene : MKBScene {
    #region Fields

    [RedNull]
    public CrossStitchSetup dynamicSetup;

    [RedNull]
    public AdjustableObjectsManager accessoriesManager;
    #endregion

    #region Unity Methods
    #endregion

    #region Public Methods

    public override void Init() {

        base.Init();

        if (dynamicSetup != null) {
			
            dynamicSetup.InitializeScene();

            SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.AddFirst(WaitForInitializeScene);
        }

        this.currentState.InitState();

        AnalyticsManager.GetInstance().TrackPlayInScene();
    }

    private IEnumerator WaitForInitializeScene() {
		
		while (!dynamicSetup.IsSetup) {

			yield return new WaitForEndOfFrame();
		}

		// Once setup is ready the coroutine takes itself out of the queue.
		SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.RemoveFunc(WaitForInitializeScene);
	}

    public void OnActionZoneDoAction() {

        this.currentState.UpdateState();

        if (this.currentState.IsFinishedState()) {

            this.ChangeSceneState(this.currentState.nextState);
        }
	}

    public void ResetScene() {

        dynamicSetup.ResetSetup();
    }
    #endregion

    #region Private and Protected Methods

    public override void ActivateAll() {
        base.ActivateAll();
        if (accessoriesManager != null)
            accessoriesManager.ActivateAccessories();
    }
    public override void DeactivateAll() {
        base.DeactivateAll();
        if (accessoriesManager != null)
            accessoriesManager.DeactivateAccessories();
    }
    public override void GoHome()
    {
        // -1 is reported when the scene object has no TaskManager.
        int itemsDone = -1;
        TaskManager taskManager = GetComponent<TaskManager>();
        if (taskManager != null)
            itemsDone = taskManager.GetCurrentTaskItemsDone();
        AnalyticsManager.GetInstance().TrackFinishPlayInScene(AnalyticsEndSceneResultType.NONE, itemsDone);
        
        base.GoHome();
    }
    #endregion

}
